/*
 * Draws a border layer around the play board: a cube primitive in front of the UI camera, textured
 * with the selected background sprite and using a FramedBG shader. The shader's per-side start and
 * end values fade each screen border in or out. HandleBackSelected builds the material and the
 * sprite's UV rectangle when a background is chosen. BuildCube runs at Start and after resolution
 * or screen-type changes; it recreates the cube, sizes it to the background image and measures how
 * far each screen edge lies inside the image. Update samples the board along the screen edges
 * every third frame, eases each side toward its target and writes the values to the material.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Gameplay;

[RequireComponent(typeof(Camera))]
public class CameraBordersAlphaEffect : MonoBehaviour
{
    [Serializable]
    class SideCoeff
    {
        /// <summary>
        /// start and end are scaled by cur and shifted by offset to give the values sent to the
        /// shader.
        /// </summary>
        [Range(0, 1)] public float start;
        [Range(0, 1)] public float end;
        [NonSerialized] public float cur;
        [NonSerialized] public float target;
        [NonSerialized] public float offset;
        public string matPropertyPrefix = string.Empty;

        string matProperty_start = string.Empty;
        string matProperty_end = string.Empty;

        /// <summary>
        /// Zero while cur is zero, otherwise cur * start + offset; e.g. cur 0.5, start 0.1 and
        /// offset 0.02 give 0.07.
        /// </summary>
        public float curStart {
            get {
                if (cur == 0) {
                    return 0;
                }
                return cur * start + offset;
            }
        }

        public float curEnd {
            get {
                if (cur == 0) {
                    return 0;
                }
                return cur * end + offset;
            }
        }

        public void SetMatCoeffs(Material mat)
        {
            // Property names are built once from the prefix, so a prefix P gives P_start and
            // P_end, and are reused afterwards.
            if (string.IsNullOrEmpty(matProperty_start)) {
                matProperty_start = matPropertyPrefix + "_start";
            }
            if (string.IsNullOrEmpty(matProperty_end)) {
                matProperty_end = matPropertyPrefix + "_end";
            }
            mat.SetFloat(matProperty_start, curStart);
            mat.SetFloat(matProperty_end, curEnd);
        }
    }

    [Serializable]
    class SideCoeffs
    {
        /// <summary>
        /// arr holds the same four objects as the named fields, in left, top, right, bottom order,
        /// so loops over arr change the sides that are read by name.
        /// </summary>
        public SideCoeff[] arr;
        public SideCoeff left;
        public SideCoeff top;
        public SideCoeff right;
        public SideCoeff bottom;
        public SideCoeffs()
        {
            left = new SideCoeff();
            top = new SideCoeff();
            right = new SideCoeff();
            bottom = new SideCoeff();
            arr = new SideCoeff[]{ left, top, right, bottom };
        }

        public void SetMatCoeffs(Material mat)
        {
            for (int i = 0; i < arr.Length; ++i) {
                arr[i].SetMatCoeffs(mat);
            }
        }
    }

    /// <summary>
    /// Seconds for a coefficient to move one full unit, e.g. from 0 to 1.
    /// </summary>
    const float MaskCoeffChangeTime = 0.2f;
    const float H_ORIENTATION_HORIZONTAL_OFFSET = 0.000f;
    const float V_ORIENTATION_HORIZONTAL_OFFSET = 0.007f;

    public Camera uiCam;

    [SerializeField] private Match3Back originalBack;

    [SerializeField] SideCoeffs sideCoeffs = new SideCoeffs();
    Camera mainCam;
    Image image;
    Renderer cube;
    Material mat;
    /// <summary>
    /// Reused buffer for GetWorldCorners, which fills bottom-left, top-left, top-right and
    /// bottom-right in that order.
    /// </summary>
    Vector3[] imageCorners = new Vector3[]{Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero};

    private float horizontalOffsetByOrientation;

    void Awake() {
        mainCam = GetComponent<Camera>();
        UpdateHorizontalOffset(ScreenController.I.ScreenType);
        originalBack.event_backSelected += HandleBackSelected;
    }
    
    private void HandleBackSelected(Image selectedBack) {
        // A new material is made on every selection; BuildCube reads mat and image with no null
        // check, so a background must be selected before it runs.
        mat = new Material(Shader.Find("Taldador/FramedBG"));        
        image = selectedBack;
        
        // determine minimum and maximum of uv values
        Vector2 uvMin = new Vector2(float.MaxValue, float.MaxValue);
        Vector2 uvMax = new Vector2(float.MinValue, float.MinValue);
        // The sprite's UV bounds within its texture go to the shader as the minimum corner plus
        // the size.
        uvMin.x = image.sprite.uv.Min(a => a.x).x;
        uvMin.y = image.sprite.uv.Min(a => a.y).y;
        uvMax.x = image.sprite.uv.Max(a => a.x).x;
        uvMax.y = image.sprite.uv.Max(a => a.y).y;
        Vector2 uvSize = new Vector2();
        uvSize.x = uvMax.x - uvMin.x;
        uvSize.y = uvMax.y - uvMin.y;

        mat.SetVector("uv_info", new Vector4(uvMin.x, uvMin.y, uvSize.x, uvSize.y));
        // If the cube already exists, it switches to the new material and texture at once.
        if (cube != null) {
            cube.sharedMaterial = mat;
            cube.sharedMaterial.mainTexture = image.sprite.texture;
        }
    }

    /// <summary>
    /// Throttle counter: UpdateCoeffs runs on the fourth Update after the cube exists and then on
    /// every third Update.
    /// </summary>
    int curDeltaForUpdateCoeffs = 0;    
    readonly int deltaForUpdateCoeffs = 3;
    void Start() {
        // Targets start at 1, so every side begins fading in before the first board sample.
        sideCoeffs.left.target = 1;
        sideCoeffs.top.target = 1;
        sideCoeffs.right.target = 1;
        sideCoeffs.bottom.target = 1;
        ScreenController.ResolutionChanged_Event += OnResolutionChanged;
        ScreenController.ScreenTypeChanged_Event += OnScreenTypeChanged;
        BuildCube();
    }

    void OnScreenTypeChanged(ScreenType curType)
    {
        UpdateHorizontalOffset(curType);
        DeferredRun.Run(BuildCube);
    }

    void OnResolutionChanged()
    {
        DeferredRun.Run(BuildCube);
    }

    void BuildCube()
    {
        // Any earlier cube is destroyed first, so one borders object is kept at a time.
        if (cube != null) {
            Destroy(cube.gameObject);
        }
        cube = GameObject.CreatePrimitive(PrimitiveType.Cube).GetComponent<Renderer>();
        Destroy(cube.GetComponent<Collider>());
        cube.gameObject.name = "borders";
        cube.transform.parent = uiCam.transform;
        cube.transform.localPosition = new Vector3(0, 0, 200);
        cube.sortingOrder = 4;
        cube.sharedMaterial = mat;        
        cube.sharedMaterial.mainTexture = image.sprite.texture;
        cube.gameObject.layer = uiCam.gameObject.layer;

        image.rectTransform.GetWorldCorners(imageCorners);
        float width = imageCorners[2].x - imageCorners[1].x; 
        float height = imageCorners[1].y - imageCorners[0].y;
        // The negative scale mirrors the cube on both axes while matching the background image's
        // world size.
        cube.transform.localScale = new Vector3(-width, -height, 1);

        // Calculate offsets
        Vector3 mainBotLeft = uiCam.ScreenToWorldPoint(mainCam.ViewportToScreenPoint(new Vector2(0, 0)));
        Vector3 mainTopRight = uiCam.ScreenToWorldPoint(mainCam.ViewportToScreenPoint(new Vector2(1, 1)));

        // Each offset is the gap between a screen edge and the matching image edge as a fraction
        // of the image size; e.g. a gap of 0.5 on an image 10 wide gives 0.05. Left and right also
        // get the orientation offset.
        float delta = mainBotLeft.x - imageCorners[0].x; 
        float offset = delta / width; // Basically it is the distance between left side of screen and left side of image in viewport coords.
        sideCoeffs.left.offset = offset + horizontalOffsetByOrientation;
        delta = imageCorners[1].y - mainTopRight.y;
        offset = delta / height;
        sideCoeffs.top.offset = offset;

        delta = imageCorners[2].x - mainTopRight.x; 
        offset = delta / width;
        sideCoeffs.right.offset = offset + horizontalOffsetByOrientation;
        delta = mainBotLeft.y - imageCorners[0].y;
        offset = delta / height;
        sideCoeffs.bottom.offset = offset;

        // Calling Update straight away writes the new offsets to the material without waiting a
        // frame.
        Update();
    }
    
    void Update() {
        if (cube == null) {
            return;
        }
        if (curDeltaForUpdateCoeffs == deltaForUpdateCoeffs) {
            curDeltaForUpdateCoeffs = 0;
            UpdateCoeffs();
        }
        curDeltaForUpdateCoeffs++;
        SmoothUpdateCoeffs();

        sideCoeffs.SetMatCoeffs(mat);
    }

    Position __updateCoeffs_pos = new Position();
    void UpdateCoeffs () {
        // With 10 checks the step is (0.992 - 0.008) / 10 = 0.0984, so samples along each edge run
        // from 0 to 0.8856.
        const float START = 0.008f;
        const float END = 1 - 0.008f;
        // All targets drop to 0, and a side returns to 1 only if one of its samples lands on a
        // board cell.
        for (int i = 0; i < sideCoeffs.arr.Length; ++i) {
            sideCoeffs.arr[i].target = 0;
        }

        int checksPerSide = 10;
        float step = (END - START) / checksPerSide;
        Vector2 vec = new Vector2(START, 0);
        for (int i = 0; i < checksPerSide; ++i) {
            SingleScript<Board>.Instance.GetPositionByViewportCoords(vec, ref __updateCoeffs_pos);
            if (SingleScript<Board>.Instance.GetCell(__updateCoeffs_pos) != null) {
                sideCoeffs.left.target = 1;
                break;
            }
            vec.y += step;
        }
        // The top edge is sampled at y = END, moving right from x = 0; the next loops do the same
        // for right and bottom.
        vec.x = 0;
        vec.y = END;
        for (int i = 0; i < checksPerSide; ++i) {
            SingleScript<Board>.Instance.GetPositionByViewportCoords(vec, ref __updateCoeffs_pos);
            if (SingleScript<Board>.Instance.GetCell(__updateCoeffs_pos) != null) {
                sideCoeffs.top.target = 1;
                break;
            }
            vec.x += step;
        }
        vec.x = END;
        vec.y = 0;
        for (int i = 0; i < checksPerSide; ++i) {
            SingleScript<Board>.Instance.GetPositionByViewportCoords(vec, ref __updateCoeffs_pos);
            if (SingleScript<Board>.Instance.GetCell(__updateCoeffs_pos) != null) {
                sideCoeffs.right.target = 1;
                break;
            }
            vec.y += step;
        }
        vec.x = 0;
        vec.y = START;
        for (int i = 0; i < checksPerSide; ++i) {
            SingleScript<Board>.Instance.GetPositionByViewportCoords(vec, ref __updateCoeffs_pos);
            if (SingleScript<Board>.Instance.GetCell(__updateCoeffs_pos) != null) {
                sideCoeffs.bottom.target = 1;
                break;
            }
            vec.x += step;
        }
    }

    void SmoothUpdateCoeffs () {
        for (int i = 0; i < sideCoeffs.arr.Length; ++i) {
            var coeff = sideCoeffs.arr[i];
            // cur moves toward target by deltaTime / 0.2 per frame, e.g. 0.08 at 0.016 s. If a
            // step crosses the target, the sign flips and cur snaps to the target.
            if (!Mathf.Approximately(coeff.cur, coeff.target)) {
                float sign = Mathf.Sign(coeff.target - coeff.cur);   
                coeff.cur += Time.deltaTime / MaskCoeffChangeTime * sign;
                if (Mathf.Sign(coeff.target - coeff.cur) != sign) {
                    coeff.cur = coeff.target;
                }
            }
        }
    }
    private void OnDestroy() {
        // The static screen events are unsubscribed so the destroyed component is no longer
        // called.
        ScreenController.ResolutionChanged_Event -= OnResolutionChanged;
        ScreenController.ScreenTypeChanged_Event -= OnScreenTypeChanged;
    }

    private void UpdateHorizontalOffset(ScreenType type)
    {
        // Horizontal and square-horizontal screens add no extra offset; any other type adds 0.007
        // to the left and right offsets.
        horizontalOffsetByOrientation = type == ScreenType.Horizontal || type == ScreenType.SquareHorizontal ? H_ORIENTATION_HORIZONTAL_OFFSET : V_ORIENTATION_HORIZONTAL_OFFSET;
    }
}
