/*
 * Spawns a coming-soon widget only on the last map scene. It is placed where MapPortalsSetter
 * would otherwise put a right portal: the right worlds bound plus the right portal offset from the
 * config.
 */
using UnityEngine;

public class ComingSoonSetter : SingleScript<ComingSoonSetter> {

    [SerializeField]
    private Transform _comingSoonRoot;
    [SerializeField]
    private GameObject _comingSoonPrefab;

    private void Awake() {
        InitInstance(false);
    }

    public void Set(MapScene mapScene) {
        if (mapScene.IsLastScene) {
            CreateWidget(AdventureSceneConfig.Instance.RightPortalOffsetPosition);
        }
    }

    private void CreateWidget(Vector2 offset) {
        ComingSoonWidget widget = Instantiate();
        // x is the right worlds bound (WorldsBounds.y) plus the offset's x, and y comes from the
        // offset alone.
        var pos = new Vector2(MapManager.Instance.WorldsBounds.y + offset.x, offset.y) ;

        widget.SetPosition(pos);
    }

    private ComingSoonWidget Instantiate() {
        var widget = Instantiate(_comingSoonPrefab, Vector3.zero, Quaternion.identity).GetComponent<ComingSoonWidget>();
        widget.transform.SetParent(_comingSoonRoot);
        return widget;
    }
}
