/// <summary>
/// Something a scene load waits for: SceneLoader holds the new scene back until every affecter
/// passed to LoadScene reports IsReady.
/// </summary>
public interface ISceneLoadAffecter
{
    bool IsReady { get; }
}
