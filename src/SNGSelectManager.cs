/*
 * A singleton that connects the single-table tournament selection view to timer ticks and server
 * room updates. show and hide toggle isShowed and open or close the dialog. onTimer forwards ticks
 * only while the view is shown, whereas onSocketEvent forwards room lists whether or not it is
 * shown.
 */
using UnityEngine;
using System.Collections;
using System;

public class SNGSelectManager { 
    private static SNGSelectManager m_SNGSelectManager;

    private bool isShowed = false;
    
    public Action onTimerListener = null;
    
    public Action<ArrayList> onSocketListener = null;

    private SNGSelectManager() { 
    }

    public static SNGSelectManager getInstance() {
        if(m_SNGSelectManager == null) {
            m_SNGSelectManager = new SNGSelectManager();
        }

        return m_SNGSelectManager;
    }

    public void show() { 
        isShowed = true;
        DialogGlobal.showSNGSelectView();
    }

    public void hide() { 
        isShowed = false;
        // Resumes the scene music after a delay of 1 and plays the back sound.
        AudioManager.getInstance().playCurSceneMusicDelay(1);
        AudioManager.getInstance().playSound("sound/返回1");
        DialogGlobal.hideSNGSelectView();
    }

    public void onTimer() { 
        if(!isShowed) {  
            return;
        }

        if(onTimerListener != null) {   
            onTimerListener();
        }
    }

    //更新单桌赛房间详情
    public void onSocketEvent(ArrayList lists) {
        if(onSocketListener != null) { 
            onSocketListener(lists);
        }
    }
}
