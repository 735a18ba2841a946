/*
 * Creates portal widgets at the scene edges. A left portal is created on every scene but the first
 * and is always enabled. A right portal is created on every scene but the last and is enabled only
 * when the last level of the current scene's last world is Done. Each portal's position is a
 * worlds-bound x plus the offset from the config.
 */
using UnityEngine;

public class MapPortalsSetter : SingleScript<MapPortalsSetter>
{
    [SerializeField]
    private Transform _portalsRoot;
    [SerializeField]
    private GameObject _portalPrefab;

    public PortalWidget LeftPortal;
    public PortalWidget RightPortal;

    private void Awake() {
        InitInstance(instanceShouldBeInScene: false);
    }

    public void Set(MapScene mapScene) {
        if (!mapScene.IsFirstScene) {
            LeftPortal = CreatePortal(leftSide: true, offset: AdventureSceneConfig.Instance.LeftPortalOffsetPosition, sprite: mapScene.LeftPortalSprite);
            LeftPortal.SetState(true);
        }
        if (!mapScene.IsLastScene) {
            RightPortal = CreatePortal(leftSide: false, offset: AdventureSceneConfig.Instance.RightPortalOffsetPosition, sprite: mapScene.RightPortalSprite);
            // The Done check reads MapManager.CurrentMapScene, not the mapScene argument.
            RightPortal.SetState(PlayerProfile.GetLevelState(MapManager.CurrentMapScene.LastWorld.LastLevelIndex) == LevelState.Done);
        }
    }

    private PortalWidget CreatePortal(bool leftSide, Vector2 offset, Sprite sprite) {
        PortalWidget portalWidget = Instantiate();
        // x starts at the left worlds bound (WorldsBounds.x) for the left portal or the right
        // bound (WorldsBounds.y) for the right one, plus offset.x; y comes from the offset alone.
        Vector2 pos = new Vector2((leftSide ? MapManager.Instance.WorldsBounds.x : MapManager.Instance.WorldsBounds.y) + offset.x, offset.y);
        portalWidget.Set(leftSide,  pos, sprite);

        return portalWidget;
    }

    private PortalWidget Instantiate() {
        var portalWidget = Instantiate(_portalPrefab, Vector3.zero, Quaternion.identity).GetComponent<PortalWidget>();
        portalWidget.transform.SetParent(_portalsRoot);
        return portalWidget;
    }
}
