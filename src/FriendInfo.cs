
/// <summary>
/// A friend's ID, display name and image URL, all held as strings.
/// </summary>
public struct FriendInfo
    {
        public string ID;

        public string Name;

        public string ImgURL;       
    }
