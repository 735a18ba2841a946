namespace Assets.Scripts.System
{
    /// <summary>
    /// Per-platform addresses: the game backend and the asset bundles.
    /// </summary>
    public interface IConfig
    {
        string GetBackendLink();

        string GetAssetBundlesLink();
    }
}
