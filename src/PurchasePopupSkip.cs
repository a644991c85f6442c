/*
 * Counts a "+" cash label up from zero toward the given amount, then celebrates and fades out.
 * BeginAnimation resets the count, colour, scale and opacity and turns counting on. FixedUpdate
 * then calls LerpAmounts every fixed step. When the count reaches 95% of the target it snaps to
 * the full amount, plays the cash burst and the celebration sound, and starts DoEnding. That
 * coroutine pulses the label in yellow for three seconds and then starts LerpPanel's fade, which
 * deactivates the popup.
 */
using UnityEngine;
using System.Collections;

public class PurchasePopupSkip : PurchasePopups {
    public ParticleSystem cashExplosion;
    private double _startingAmount;
    private bool _doLerpAmount = false;
    private bool _doLerpEnding = false;

    private TweenScale _dataScale;

    public override void BeginAnimation(double amount) {
        // A pending ending of the last count would stop this one early.
        StopAllCoroutines();
        if (cashExplosion != null) {
            cashExplosion.gameObject.layer = LayerMask.NameToLayer("Particle");
        }
        _amount = amount;
        _startingAmount = 0f;        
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
        // The count finishes at 95% of the target because easing never quite reaches it. Each step
        // keeps 97% of the gap, so 99 steps are needed for any positive amount; zero or a negative
        // amount ends immediately.
        if ((_amount * .95) <= _startingAmount) {
            _doLerpAmount = false;
            _startingAmount = _amount;
			if (cashExplosion != null) cashExplosion.Play();
            SoundManager.Instance.PlaySoundType(ClickerSound.celebration, 0.7f);
            StartCoroutine(DoEnding());
        } else if (_startingAmount < _amount) {
            // From 0 toward 500 the steps give 15, then 29.55, each adding 3% of what remains.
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
    /// A plain unclamped lerp on doubles, since amounts can exceed float precision.
    /// </summary>
    double DoubleLerp(double startvalue, double endValue, double speed) {
        return startvalue + (endValue - startvalue) * speed;
    }

    void SetDataLabel() {
        if (dataLabel != null) {
            // PrettyPrintCash formats the value as money, unlike the share popup's plain number
            // format.
            dataLabel.text = "+" + ClickerHelpers.PrettyPrintCash(_startingAmount);
        }
    }    

    IEnumerator DoEnding(float wait = 3f) {
        SetDataLabelColor(Color.yellow);

        _dataScale = TweenScale.Begin(dataLabel.gameObject, 1f, new Vector3(.9f, .9f, .9f));
        _dataScale.style = UITweener.Style.PingPong;
        _dataScale.enabled = true;

        // Counting is already off at this point; the wait only holds the yellow pulse on screen
        // before fading.
        yield return new WaitForSeconds(wait);
        _dataScale.enabled = false;
        _doLerpAmount = false;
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
        // Deactivating at alpha 0.01 ends the fade, which would otherwise only approach zero; from
        // 1 this takes 44 steps.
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
