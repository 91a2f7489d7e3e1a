/*
 * Fades a scene root in over two seconds on load, and out over two seconds before loading another
 * scene. It tweens a CanvasGroup's alpha and holds input on the BaseScene component meanwhile.
 */
using UnityEngine;
using DG.Tweening;
using com.garvenix.texas.ui.scene;

public class ChangeSceneEffect : MonoBehaviour {

    private static GameObject m_lastScene = null;
	void Awake () {
        
        CanvasGroup cg = this.gameObject.GetComponent<CanvasGroup>();
        if (cg == null)
        {
            cg = this.gameObject.AddComponent<CanvasGroup>();
        }

        BaseScene bs = this.gameObject.GetComponent<BaseScene>();
        // The key lock is set only if BaseScene is already enabled, but the fade-in completion
        // enables and unlocks it in any case.
        if (bs != null && bs.enabled)
        {
            bs.keyEventLock = true;
        }
        
        // A zero-length tween to 0 makes the two-second fade begin from transparent.
        cg.DOFade(0, 0f);
        cg.DOFade(1, 2f).OnComplete(() =>
        {
            if (bs != null)
            {
                if (m_lastScene != null)
                {
                    m_lastScene = null;
                }
                bs.enabled = true;
                bs.keyEventLock = false;
            }
        });
	}
	
    public void changeScene(string name)
    {
        BaseScene bs = this.gameObject.GetComponent<BaseScene>();
        bs.enabled = false;
        CanvasGroup cg = this.gameObject.GetComponent<CanvasGroup>();
        if (cg == null)
        {
            cg = this.gameObject.AddComponent<CanvasGroup>();
        }
        cg.DOFade(0, 2f).OnComplete(() =>
        {
            Application.LoadLevelAsync(name);
        });
    }
	void Start () {
	}
	void Update () {
	
	}
}
