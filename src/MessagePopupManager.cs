/*
 * Fills one shared popup's title and message, shows or hides its premium button, then shows it.
 * Both the yes and the no click only hide it again.
 */
using UnityEngine;

public class MessagePopupManager : MonoBehaviour
{
	public static MessagePopupManager Instance;
	public GameObject Container;
	public UILabel TitleLabel;
	public UILabel MessageLabel;
	public GameObject PremiumButton;

	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;
	}

	public void ShowMessage(string Title, string Message)
	{
		Show(Title, Message, false);
	}

	// The same popup, offering the premium upgrade
	public void ShowMessageWithPrem(string Title, string Message)
	{
		Show(Title, Message, true);
	}

	private void Show(string Title, string Message, bool WithPremium)
	{
		TitleLabel.text = Title;
		MessageLabel.text = Message;
		// This is set on every show, so a plain message never keeps the button from an earlier
		// premium popup.
		PremiumButton.SetActive(WithPremium);
		Container.SetActive(true);
	}

	public void OnYesClick()
	{
		Container.SetActive(false);
	}

	public void OnNoClick()
	{
		Container.SetActive(false);
	}
}
