// Stand-in for the Unity engine's physics (plain): the configurable joint. It keeps what the scripts set;
// Physics.Step holds the connected body as a rigid hitch (limits are not simulated).
namespace UnityEngine
{
	public enum ConfigurableJointMotion
	{
		Locked,
		Limited,
		Free
	}

	public enum JointProjectionMode
	{
		None,
		PositionAndRotation
	}

	public struct SoftJointLimit
	{
		public float limit;
	}

	public class ConfigurableJoint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor;
		public Vector3 axis = Vector3.right;
		public bool autoConfigureConnectedAnchor = true;
		public ConfigurableJointMotion xMotion = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion yMotion = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion zMotion = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion angularXMotion = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion angularYMotion = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion angularZMotion = ConfigurableJointMotion.Free;
		public JointProjectionMode projectionMode;
		public bool configuredInWorldSpace;
		public SoftJointLimit lowAngularXLimit;
		public SoftJointLimit highAngularXLimit;
		public SoftJointLimit angularYLimit;
		public float connectedMassScale = 1f;
		public bool enablePreprocessing = true;
		public float breakForce = float.PositiveInfinity;
	}
}
