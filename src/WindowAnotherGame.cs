using UnityEngine;
using UnityEngine.UI;
public class WindowAnotherGame : GUIWindow {

    public void _BackToGameplay_()
    {
        Windows.GetWindow<WindowGameplay>().Open();

        Close();
    }

    public void _OpenAnotherGame_()
    {

#if UNITY_ANDROID && !UNITY_EDITOR
        Application.OpenURL("market://details?id=com.JalbeTec.MyValerka");
#endif

        Close();
    }

}
