using System;
using UnityEngine;

/// <summary>
/// A button whose label depends on the login: its action for a logged-in player, or a call to
/// log in.
/// </summary>
[Serializable]
public class DependentLoginButton
{
    [SerializeField]
    private Localize _label;

    public void SetState(string loggedInKey, string loggedOutKey)
    {
        _label.ResetLocalizationText(AuthProvider.IsLoggedInOrSaved ? loggedInKey : loggedOutKey);
    }
}
