/*
 * Opens the device's mail handler with a mailto link built from the address, subject and body.
 */
using UnityEngine;

public static class DeviceMailer
{
	public static void WriteMail(string email, string subject, string content) {
		var url = string.Format("mailto:{0}" + "?subject={1}" + "&body={2}", email, subject, content);
		Application.OpenURL(url);
	}
}
