/*
 * Plays a short celebration: BeginAnimation restores full opacity, activates the popup, fires the
 * particle burst and pulses the title. A three-second coroutine then sets the fade flag, which
 * FixedUpdate follows through LerpPanel until the popup deactivates itself. The amount argument is
 * not used here.
 */
using UnityEngine;
using System.Collections;

public class PurchasePopupMulti : PurchasePopups {
    public ParticleSystem multiExplosion;
    private bool _doLerpEnding = false;

    private TweenScale _titleScale;

    public override void BeginAnimation(double amount) {
        // The last call's timer would fade this one early.
        StopAllCoroutines();
        _doLerpEnding = false;
        ResetPanel();
        ShowPopup(true);
        if (multiExplosion != null) {
            multiExplosion.gameObject.layer = LayerMask.NameToLayer("Particle");
            multiExplosion.Play();
        }
        ResetTitleScale();
        ScaleTitle();
        StartCoroutine(EndingTimer());
    }

    void FixedUpdate() {
        if (_doLerpEnding) {
            LerpPanel();
        }
    }

    IEnumerator EndingTimer(float wait = 3f) {
        yield return new WaitForSeconds(wait);
        _doLerpEnding = true;
    }

    void LerpPanel() {
        // Each fixed step moves alpha 10% of the way to zero, so from 1 it takes 44 steps to reach
        // 0.01, because 0.9 to the 44th is about 0.0097.
        if ((panel != null) && (panel.alpha <= 0.01f)) {
            _doLerpEnding = false;
            ShowPopup(false);
        } else if (panel != null) {
            panel.alpha = Mathf.Lerp(panel.alpha, 0f, 0.1f);
        }
    }

    private void ScaleTitle() {
        if (titleLabel != null) {
            _titleScale = TweenScale.Begin(titleLabel.gameObject, 1f, new Vector3(.9f, .9f, .9f));
            _titleScale.style = UITweener.Style.PingPong;
            _titleScale.enabled = true;
        }
    }

    private void ResetTitleScale() {
        if (titleLabel != null) {
            // Restoring scale 1 makes each new pulse start from full size rather than where the
            // last ping-pong stopped.
            titleLabel.transform.localScale = new Vector3(1,1,1);
        }
    }

    void OnDisable() {
        // Stopping the timer and the pulse here means a popup disabled mid-show starts fresh on
        // its next BeginAnimation.
        StopAllCoroutines();
        if (_titleScale != null) {
            _titleScale.enabled = false;
        }
        ShowPopup(false);
    }
}
