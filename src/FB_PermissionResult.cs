/*
 * Result carrying a name-keyed permission map that SetPermissions supplies after construction.
 */
using System.Collections.Generic;

public class FB_PermissionResult : FB_Result
{
    private Dictionary<string, FB_Permission> _Permissions;

    public FB_PermissionResult(string RawData, string Error) : base(RawData, Error)
    {
    }

    public void SetPermissions(Dictionary<string, FB_Permission> permissions)
    {
        _Permissions = permissions;
    }

    public Dictionary<string, FB_Permission> Permissions
    {
        get
        {
            // Before SetPermissions, or after it is given null, each read returns a fresh empty
            // dictionary, so edits to it are lost.
            if (_Permissions == null)
            {
				return new Dictionary<string, FB_Permission>();
            }
            return _Permissions;
        }
    }
}
