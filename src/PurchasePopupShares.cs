/*
 * Counts a "+" share label up from zero toward the given amount, then celebrates and fades out.
 * BeginAnimation resets colour, scale, opacity and the count, then sets _doLerpAmount. FixedUpdate
 * calls LerpAmounts once per fixed step. Near the target, the count snaps to the full amount, the
 * burst and sound play, and DoEnding pulses the label in yellow for three seconds. It then hands
 * over to LerpPanel, whose fade deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class PurchasePopupShares : PurchasePopups {
    public ParticleSystem shareExplosion;
    private double _startingAmount;
    private bool _doLerpAmount = false;
    private bool _doLerpEnding = false;

    private TweenScale _dataScale;

    public override void BeginAnimation(double amount) {
        // A pending ending of the last count would stop this one partway.
        StopAllCoroutines();
        if (shareExplosion != null) {
            shareExplosion.gameObject.layer = LayerMask.NameToLayer("Particle");
        }
        _startingAmount = 0f;
        _amount = amount;        
        _doLerpEnding = false;
        _doLerpAmount = false;
        SetDataLabelColor(Color.white);
        ResetDataLabelScale();
        ResetPanel();
        SetDataLabel();
        ShowPopup(true);
        _doLerpAmount = true;
    }

    private void LerpAmounts() {
        // Finishing at 95% avoids the slow tail of the easing. For amount 1000 the gap shrinks by
        // 0.97 per step, so reaching 950 takes 99 steps whatever the positive amount; an amount of
        // zero or less finishes on the first step.
        if ((_amount * .95) <= _startingAmount) {
            _doLerpAmount = false;
            _startingAmount = _amount;
			if (shareExplosion != null) shareExplosion.Play();
            SoundManager.Instance.PlaySoundType(ClickerSound.celebration, 0.2f);
            StartCoroutine(DoEnding());
        } else if (_startingAmount < _amount) {
            // Eases by 3% of the remaining gap: toward 1000 the count goes 0, 30, 59.1 and so on.
            _startingAmount = DoubleLerp(_startingAmount, _amount, 0.03);
        }
        SetDataLabel();
    }

    void FixedUpdate() {
        if (_doLerpAmount) {
            LerpAmounts();
        }
        if (_doLerpEnding) {
            LerpPanel();
        }
    }

    /// <summary>
    /// Unclamped linear interpolation; speed 0.03 covers 3% of the distance per call.
    /// </summary>
    double DoubleLerp(double startvalue, double endValue, double speed) {
        return startvalue + (endValue - startvalue) * speed;
    }

    void SetDataLabel() {
        if (dataLabel != null) {
            // PrettyPrintDouble formats the current count, so the label shows the animated value,
            // not the target.
            dataLabel.text = "+" + ClickerHelpers.PrettyPrintDouble(_startingAmount);
        }
    }    

    IEnumerator DoEnding(float wait = 3f) {
        SetDataLabelColor(Color.yellow);

        // The pulse targets the label itself, which is why BeginAnimation resets its scale to 1.
        _dataScale = TweenScale.Begin(dataLabel.gameObject, 1f, new Vector3(.9f, .9f, .9f));
        _dataScale.style = UITweener.Style.PingPong;
        _dataScale.enabled = true;

        yield return new WaitForSeconds(wait);
        _dataScale.enabled = false;
        _doLerpAmount = false;
        // Turning on the fade only after the wait keeps the final amount readable for three
        // seconds.
        _doLerpEnding = true;        
    }

    private void SetDataLabelColor(Color color) {
        if (dataLabel != null) {
            dataLabel.color = color;
        }
    }

    private void ResetDataLabelScale() {
        if (dataLabel != null) {
            dataLabel.transform.localScale = new Vector3(1,1,1);
        }
    }

    void LerpPanel() {
        if ((panel != null) && (panel.alpha <= 0.01f)) {
            _doLerpEnding = false;
            ShowPopup(false);
        } else if (panel != null) {
            panel.alpha = Mathf.Lerp(panel.alpha, 0f, 0.1f);
        }
    }

    void OnDisable() {
        StopAllCoroutines();
        ShowPopup(false);
    }
}
