/*
 * Shows a short floating label. Init sets the colour and text, and each frame the label grows from
 * StartSize to FinishSize (times SizeMuller), slides along MoveVector and fades out; the object is
 * destroyed once TotalLifetime has passed.
 */
using UnityEngine;

public class FlyText : MonoBehaviour {
    public UILabel OwnLabel;

    public float TotalLifetime = 1.0f;
    public float StartSize = 64.0f;
    public float FinishSize = 120.0f;
    public float SizeMuller = 1.0f;

    public Vector3 MoveVector;

    private Color _color;

    private float _lifeTime;

    public void Init(Color color, string text, float sizeMuller)
    {
        _color = color;
        SizeMuller = sizeMuller;
        OwnLabel.color = color;
        OwnLabel.text = text;
        _lifeTime = 0.0f;
        // Runs one frame of animation so the label already has its starting scale and colour when
        // it becomes visible.
        Update();
        gameObject.SetActive(true);
    }
    // Update is called once per frame
	void Update () {
        _lifeTime += Time.deltaTime;

        float k = _lifeTime / TotalLifetime;
        if (k > 1)
        {
            // Destroy takes effect after the frame, so the rest of this update still runs with k
            // clamped to 1.
            Destroy(gameObject);
        }

        k = Mathf.Clamp01(k);
        float size = SizeMuller * (StartSize * (1.0f - k) + FinishSize * k);
        Vector3 shift = MoveVector * k;

        OwnLabel.transform.localScale = Vector3.one * size;
        OwnLabel.transform.localPosition = shift;

        // Alpha is 1 − k⁴, so the label stays nearly opaque for most of its life: 0.9375 at the
        // halfway point.
        float alpha = k;
        alpha *= alpha;
        alpha *= alpha;
        alpha = 1.0f - alpha;

        _color.a = alpha;
        OwnLabel.color = _color;
	}
}
