// Stand-in for 2DxFX: the grayscale and smoke sprite effects, with the values the scripts set.
public class _2dxFX_GrayScale : UnityEngine.MonoBehaviour
{
}

public class _2dxFX_Smoke : UnityEngine.MonoBehaviour
{
    public float _Value2;
}
