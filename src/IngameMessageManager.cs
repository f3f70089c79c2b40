using UnityEngine;
using System.Collections.Generic;

public class IngameMessageManager : MonoBehaviour
{
	private class Message
	{
		public string Text;
		public float Seconds;
		public float FadeSeconds;
	}

	public static IngameMessageManager Instance;
	public UILabel MessageLabel;

	private Message Current;
	private float ShownTime;
	private Queue<Message> Waiting = new Queue<Message>();

	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;
	}

	// Shows the text for Seconds, then fades it out over FadeSeconds. A message waits for the one
	// on screen unless ShowImmediately, which replaces it at once (quick feedback such as the camera angle)
	public void ShowMessage(string Text, float Seconds, float FadeSeconds, bool ShowImmediately = false)
	{
		Message NewMessage = new Message { Text = Text, Seconds = Seconds, FadeSeconds = FadeSeconds };

		if (Current == null || ShowImmediately)
		{
			Begin(NewMessage);
		}
		else
		{
			Waiting.Enqueue(NewMessage);
		}
	}

	private void Begin(Message NewMessage)
	{
		Current = NewMessage;
		ShownTime = 0.0f;
		MessageLabel.text = NewMessage.Text;
		MessageLabel.alpha = 1.0f;
	}

	void Update()
	{
		if (Current == null)
		{
			return;
		}

		ShownTime += Time.deltaTime;

		if (ShownTime < Current.Seconds + Current.FadeSeconds)
		{
			MessageLabel.alpha = 1.0f - Mathf.Clamp01((ShownTime - Current.Seconds) / Current.FadeSeconds);
			return;
		}

		// Faded out: clear it and go on with the next one
		MessageLabel.alpha = 0.0f;
		MessageLabel.text = string.Empty;
		Current = null;

		if (Waiting.Count > 0)
		{
			Begin(Waiting.Dequeue());
		}
	}
}
