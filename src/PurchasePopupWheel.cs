/*
 * Shows the wheel reward popup: BeginAnimation restores full opacity, activates the popup and
 * pulses the title. After three seconds, EndingTimer lets FixedUpdate fade the panel through
 * LerpPanel until the popup deactivates. The amount argument is ignored.
 */
using UnityEngine;
using System.Collections;

public class PurchasePopupWheel : PurchasePopups {    
    private bool _doLerpEnding = false;

    private TweenScale _titleScale;

    public override void BeginAnimation(double amount) {
        // The last call's timer would fade this one early.
        StopAllCoroutines();
        _doLerpEnding = false;
        ResetPanel();
        ShowPopup(true);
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
        // The 0.01 cutoff ends an easing that would never hit zero; 44 steps of keeping 90% get
        // there from 1.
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
            titleLabel.transform.localScale = new Vector3(1,1,1);
        }
    }

    void OnDisable() {
        StopAllCoroutines();
        // Stopping the pulse keeps the title tween from running after the popup closes.
        if (_titleScale != null) {
            _titleScale.enabled = false;
        }
        ShowPopup(false);
    }
}
