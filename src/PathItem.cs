/*
 * Shows one rope segment of the map path in its available or unavailable form, and switches it to
 * available when its world's blocker is removed.
 */
using System.Linq;
using UnityEngine;

public class PathItem : MonoBehaviour
{
    [SerializeField]
    private Transform AvailRopesRoot;

    [SerializeField]
    private Transform UnavailRopesRoot;

    private int _world;

    public int RopeType { get; private set; }

    private void OnDestroy()
    {
        BlockerController.Instance.OnWorldUnblock -= OnWorldUnblock;
    }
    
    /// <summary>
    /// A rope counts as opened only if its world is not blocked; blocked worlds subscribe to the
    /// unblock event, which OnDestroy removes.
    /// </summary>
    public void Init(bool opened, int ropeType, int world)
    {
        var worldIsBlocked = BlockerController.Instance.WorldIsBlocked(world);
        SetState(opened && !worldIsBlocked, ropeType);
        _world = world;

        if (worldIsBlocked)
            BlockerController.Instance.OnWorldUnblock += OnWorldUnblock;
    }

    /// <summary>
    /// Under each root, finds the child named after the rope type; the one under the root matching
    /// the state is shown and its counterpart hidden.
    /// </summary>
    private void SetState(bool opened, int ropeType)
    {
        RopeType = ropeType;
        var ropesUna = UnavailRopesRoot.GetTopChildren().ToList();
        var ropesAva = AvailRopesRoot.GetTopChildren().ToList();
        ropesUna.Find(itm => itm.name == RopeType.ToString()).gameObject.SetActive(!opened);
        ropesAva.Find(itm => itm.name == RopeType.ToString()).gameObject.SetActive(opened);
    }

    private void OnWorldUnblock(int unblockedWorld)
    {
        if(_world == unblockedWorld)
        {
            SetState(true, RopeType);
        }
    }
}
