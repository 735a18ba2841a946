/*
 * Holds references to score, moves, goals, booster and star widgets, plus two recorded layouts of
 * the panel's RectTransforms, one for 16:9 and one for 4:3. HandleResolutionChanged walks the 16:9
 * list, pairs each entry with the 4:3 entry for the same transform, and blends position, size and
 * scale by a coefficient from ScreenController. Two context-menu helpers copy layouts: TEMP stores
 * each element's hierarchy path, and TEMP2 rebuilds both layouts on targetPanel by resolving those
 * paths, so TEMP has to run on the source panel first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OrientationPanel : MonoBehaviour
{
    /// <summary>
    /// One recorded RectTransform state; path is filled by TEMP from trans so that TEMP2 can find
    /// the same object by its hierarchy path.
    /// </summary>
    [Serializable]
    public class LayoutElement
    {
        public string name;

        public string path;

        public RectTransform trans;

        public Vector3 pos;

        public Vector3 scale;

        public Vector2 deltaSize;
    }

    [Serializable]
    public class Layout
    {
        public string name;

        public List<LayoutElement> elems;
    }

    [Serializable]
    public class BoosterLabels : SerializableDictionary<BoosterType, TextMeshProUGUI>
    {
    }

    [Serializable]
    public class BoosterTransforms : SerializableDictionary<BoosterType, Transform>
    {
    }

    [Serializable]
    public class BoosterPlus : SerializableDictionary<BoosterType, GameObject>
    {
    }

    public ScreenOrientation OrientationType;

    public Transform GoalsEffectObject;

    public GameScoreLabel Score;

    public MovesCountLabel Moves;

    public GameObject Goals;

    public GameObject settingsUIBlocker;

    public BoosterLabels BoosterAmounts;

    public BoosterTransforms BoosterPositions;

    public BoosterPlus BoosterPluses;

    public Image _progBar;

    public GameObject[] _lines;

    public Transform line_topPos;

    public Transform line_bottomPos;

    public Image[] _stars;

    public bool[] starAchieved;

    public QuestCompletedNotification QuestCompletedNotification;

    [SerializeField]
    private Layout layout_16_9;

    [SerializeField]
    private Layout layout_4_3;

    public OrientationPanel targetPanel;

    /// <summary>
    /// A panel counts as enabled unless its local scale is exactly zero.
    /// </summary>
    public bool IsEnabled => !base.transform.localScale.magnitude.Equals(0f);

    public void HandleResolutionChanged()
    {
        // Blend weight for the wide layout (0 at 4:3, 1 at 16:9): Lerp at 0 gives the square layout
        // and at 1 gives the wide one.
        float num = SSingleton<ScreenController>.I.Get4_3Coeff();
        foreach (LayoutElement item in layout_16_9.elems)
        {
            // The 4:3 entry is matched by transform reference, not by name; 4:3 entries with no
            // 16:9 counterpart are never applied.
            LayoutElement elem = layout_4_3.elems.FirstOrDefault((LayoutElement a) => a.trans == item.trans);
            HandleLayoutElem(elem, item, num);
        }
    }

    /// <summary>
    /// elem1 is the 4:3 state and elem2 the 16:9 state; if only one exists, its stored values are
    /// applied unchanged and coeff is ignored.
    /// </summary>
    private void HandleLayoutElem(LayoutElement elem1, LayoutElement elem2, float coeff)
    {
        if (elem1 == null && elem2 == null)
        {
            return;
        }
        if (elem1 == null)
        {
            elem2.trans.localPosition = elem2.pos;
            elem2.trans.sizeDelta = elem2.deltaSize;
            elem2.trans.localScale = elem2.scale;
        }
        else if (elem2 == null)
        {
            elem1.trans.localPosition = elem1.pos;
            elem1.trans.sizeDelta = elem1.deltaSize;
            elem1.trans.localScale = elem1.scale;
        }
        else
        {
            // Both entries point at the same transform, so writing through elem1.trans updates it;
            // with coeff 0.5, positions (0,0,0) and (100,0,0) give (50,0,0).
            elem1.trans.localPosition = Vector3.Lerp(elem1.pos, elem2.pos, coeff);
            elem1.trans.sizeDelta = Vector2.Lerp(elem1.deltaSize, elem2.deltaSize, coeff);
            elem1.trans.localScale = Vector3.Lerp(elem1.scale, elem2.scale, coeff);
        }
    }

    [ContextMenu("TEMP")]
    private void TEMP()
    {
        layout_16_9.elems.Do(delegate(LayoutElement a)
        {
            a.path = a.trans.GetPath();
        });
        layout_4_3.elems.Do(delegate(LayoutElement a)
        {
            a.path = a.trans.GetPath();
        });
    }

    [ContextMenu("TEMP2")]
    private void TEMP2()
    {
        this.targetPanel.layout_16_9 = new Layout();
        this.targetPanel.layout_16_9.elems = new List<LayoutElement>();
        this.targetPanel.layout_16_9.name = this.layout_16_9.name;
        this.layout_16_9.elems.Do(delegate(LayoutElement a)
        {
            // GameObject.Find only returns active objects, so each recorded path must resolve to
            // an active object when TEMP2 runs.
            LayoutElement item2 = new LayoutElement
            {
                deltaSize = a.deltaSize,
                name = a.name,
                pos = a.pos,
                scale = a.scale,
                trans = GameObject.Find(a.path).GetComponent<RectTransform>()
            };
            this.targetPanel.layout_16_9.elems.Add(item2);
        });
        this.targetPanel.layout_4_3 = new Layout();
        this.targetPanel.layout_4_3.elems = new List<LayoutElement>();
        this.targetPanel.layout_4_3.name = this.layout_4_3.name;
        this.layout_4_3.elems.Do(delegate(LayoutElement a)
        {
            LayoutElement item = new LayoutElement
            {
                deltaSize = a.deltaSize,
                name = a.name,
                pos = a.pos,
                scale = a.scale,
                trans = GameObject.Find(a.path).GetComponent<RectTransform>()
            };
            this.targetPanel.layout_4_3.elems.Add(item);
        });
    }
}
