/*
 * Counts a label from a start value to a target over a set time once Init has run, plays a
 * crystal-collect sound at a steady interval while it counts, and disables itself on arrival.
 */
using UnityEngine;

public class AnimatedCounter : MonoBehaviour {
    public UILabel OwnLabel;

    private int _to;
    private float? _current;
    private float _soundTick;

	public void Init( int from, int to, float timeDelay )
	{
        OwnLabel.text = from.ToString();
        _current = from;
		_to = to;

		// Units per second: 0 to 100 over 2 seconds gives 50, so each frame adds deltaTime × 50.
		_step = (to - from) / timeDelay;
	}

	private float _step =  1.0f;

    private void Update() {

        // Stays null until Init runs, so the counter does nothing before then.
        if (!_current.HasValue) { return; }

        _current += Time.deltaTime * _step;

        // Once within 0.1 of the target it snaps to the exact value and disables the component,
        // which stops Update.
        if (_current >= _to - 0.1f) {
            _current = _to;
            enabled = false;
        }
        OwnLabel.text = Mathf.RoundToInt(_current.Value).ToString();

        _soundTick -= Time.deltaTime;
        // _soundTick starts at zero, so the first frame plays a sound; after that one plays about
        // every 0.15 seconds.
        if ( _soundTick < 0.0f ) {
            SoundEngine.Sound2D.Play(SoundEngine.Waves2D.CollectCrystall);
            _soundTick += 0.15f;
        }
    }

}
