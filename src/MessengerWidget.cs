/*
 * Shows the mail count and hides the badge when the count is zero. Awake subscribes before
 * pinging, so the event raised from the ping's first callback reaches MailChangedHandler. The
 * other callback only hides the badge.
 */
using TMPro;
using UnityEngine;

public class MessengerWidget : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI mailLabel;

	[SerializeField]
	private GameObject mailBack;

	private void Awake()
	{
		ProxyOrganism.MailChanged_Event += MailChangedHandler;
		MailsIndicatorForcedUpdate();
	}

	private void OnDestroy()
	{
		ProxyOrganism.MailChanged_Event -= MailChangedHandler;
	}

	private void MailsIndicatorForcedUpdate()
	{
		HideMailsIndicator();
		RequestController.PingWithAction(delegate
		{
			SingleScript<ProxyOrganism>.Instance.CallMailChangedEvent();
		}, HideMailsIndicator);
	}

	private void HideMailsIndicator()
	{
		mailBack.SetActive(value: false);
	}

	private void MailChangedHandler(int messages)
	{
		mailLabel.text = messages.ToString();
		mailBack.SetActive(messages > 0);
	}
}
