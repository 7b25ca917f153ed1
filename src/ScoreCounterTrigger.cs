/*
 * Maps five numbered public entry points onto the result screen's score animations, in this order:
 * enemy blocks, level finish bonus, time completion bonus, difficulty bonus and final score. The
 * controller is fetched once in Start through Locator, and each trigger returns silently if it was
 * not found.
 */
using UnityEngine;

public class ScoreCounterTrigger : MonoBehaviour {

    private ResultScreenController mScoreAnimationController;
    // Use this for initialization
    void Start () {

        // Resolved only once, so a ResultScreenController registered after Start is never picked
        // up.
        mScoreAnimationController = Locator.Get<ResultScreenController>();
	}
	
    public void triggerCounter0() {
        if (!mScoreAnimationController)
        {
            return; 
        }
        mScoreAnimationController.StartCollectingEnemyBlocksAnimation();
    }
    public void triggerCounter1() {
        if (!mScoreAnimationController)
        {
            return;
        }
        mScoreAnimationController.StartLevelFinishBonusAnimation();
    }
    public void triggerCounter2() {
        if (!mScoreAnimationController)
        {
            return;
        }
        mScoreAnimationController.StartTimeCompletionBonusAnimation();
    }
    public void triggerCounter3() {
        if (!mScoreAnimationController)
        {
            return;
        }
        mScoreAnimationController.StartDifficultyBonusAnimation();
    }
    public void triggerCounter4() {
        if (!mScoreAnimationController)
        {
            return;
        }
        mScoreAnimationController.StartFinalScoreAnimation();
    }
}
