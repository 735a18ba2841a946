public static class MailTypeExtensions
{
    /// <summary>
    /// MailTypeHelper.IsGift as an extension of the mail type.
    /// </summary>
    public static bool IsGift(this MailType mailType)
    {
        return MailTypeHelper.IsGift(mailType);
    }
}
