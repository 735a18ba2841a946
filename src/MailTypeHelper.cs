/*
 * Classifies mail types, and only SystemGift counts as a gift.
 */
using UnityEngine;


	public static class MailTypeHelper {

		public static bool IsGift(MailType mailType) {
			return (mailType == MailType.SystemGift);
		}
	}
