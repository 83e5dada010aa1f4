/*
 * Switches the main scene between interaction modes chosen by index. Each switch may first go
 * through an ad. It then tweens the camera to the mode's pose over 0.3 seconds and toggles the GUI
 * panels and bear colliders for that mode. The three game modes load their own scenes. Only the
 * matching entry of actionsObjects stays active. Only weapon mode gives the bear collider a
 * Rigidbody, and leaving it removes that body. Projectiles stuck to the bear sit under
 * projectilePlace, so a switch swaps that object for an empty copy to discard them.
 */
using System;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ActionSelector : MonoBehaviour {

    public GameObject[] actionsObjects;
    [HideInInspector]
    public ActionType CurrentAction = ActionType.Hand;
    public GameObject camera3D;
    public Transform cameraStartPos;
    [Header("2_CLOTHES")]
    public GameObject clothesGUI;
    [Header("3_BRUSHES")]
    public GameObject brushesGUI;
    public Transform bearRigidObject;
    public Transform bearObject;
    public MeshCollider bearMeshCollider;
    public Transform cameraPosBrush;
    public GameObject brushBackground;

    [Header("4_WEAPON")]
    public GameObject weaponGUI;
    public GameObject bearInputColliders;
    public Transform bearObj;
    public BoxCollider bearCollider;
    public MegaPointCacheAnimator animator;
    public GameObject projectilePlace;
    public Transform cameraPosWeapon;

    public GameObject downButtons;
    public GameObject upButtons;
    public GameObject shareUpButton;
    public GameObject backButton;

    /// <summary>
    /// clicksCount starts at 2, so the first call of _SetActiveAction_ raises it to 3. With adsFreq
    /// 3 that shows an ad on the first switch, and then on switches 6, 9 and so on.
    /// </summary>
    int clicksCount = 2;
    int adsFreq = 3;

    public void _SetActiveAction_(int index)
    {
        clicksCount++;
        // The real switch is wrapped in a delegate so that, on ad turns, AdsManager gets it as a
        // callback instead of it running at once.
        Action showAct = () => SetActiveAction(index);

        if(clicksCount % adsFreq == 0)
        {
            AdsManager.Instance.ShowAds_Action(showAct);
        } else
        {
            showAct();
        }
    }

    public void SetActiveAction(int index)
    {
        WindowGameplay.Instance.UpdateValues();

        // The index is cast straight to ActionType, and the same index picks the live entry of
        // actionsObjects below, so the enum order and the array order must match.
        CurrentAction = (ActionType)index;

        downButtons.SetActive(CurrentAction == ActionType.Hand);
        upButtons.SetActive(CurrentAction == ActionType.Hand);

        shareUpButton.SetActive(CurrentAction != ActionType.Hand);
        backButton.SetActive(CurrentAction != ActionType.Hand);

        //CAMERA SET
        if (CurrentAction == ActionType.Paint) {
            HOTween.To(camera3D.transform, 0.3f, "eulerAngles", cameraPosBrush.localEulerAngles);
            HOTween.To(camera3D.transform, 0.3f, "position", cameraPosBrush.position);
        }
        else if (CurrentAction == ActionType.Weapon) {
            HOTween.To(camera3D.transform, 0.3f, "eulerAngles", cameraPosWeapon.localEulerAngles);
            HOTween.To(camera3D.transform, 0.3f, "position", cameraPosWeapon.position);
        }
        else {
            HOTween.To(camera3D.transform, 0.3f, "eulerAngles", cameraStartPos.eulerAngles);
            HOTween.To(camera3D.transform, 0.3f, "position", cameraStartPos.position);
        }

        //GUIItems ACTION!
        clothesGUI.SetActive(CurrentAction == ActionType.Clothes);
        brushBackground.SetActive(CurrentAction == ActionType.Paint);

        if (CurrentAction == ActionType.GameSlice)
        {
            LoadingManager.Instance.LoadScene("GameScene", "Загрузка игры...");
        }
        if (CurrentAction == ActionType.GameJump)
        {
            LoadingManager.Instance.LoadScene("GameScene2", "Переходим на травку...");
        }
        if (CurrentAction == ActionType.GameSpace)
        {
            LoadingManager.Instance.LoadScene("GameScene3", "Улетаем в космос...");
        }

        //Prepare Projectile Place to Remove turned Projectiles
        projectilePlace.SetActive(CurrentAction == ActionType.Weapon);
        // The placeholder is replaced only when something is parented to it. The copy keeps its
        // parent, position, rotation and name, and the old object is destroyed with its children.
        // The field is reassigned so later hits attach to the new empty object.
        if (projectilePlace.transform.childCount > 0)
        {
            GameObject newProject = new GameObject();
            newProject.transform.parent = projectilePlace.transform.parent;
            newProject.transform.position = projectilePlace.transform.position;
            newProject.transform.eulerAngles = projectilePlace.transform.eulerAngles;
            newProject.transform.name = projectilePlace.transform.name;
            Destroy(projectilePlace.gameObject);
            projectilePlace = newProject.gameObject;
        }
        //END

        if (CurrentAction != ActionType.Weapon && bearCollider.GetComponent<Rigidbody>() != null)
        {
            Destroy(bearCollider.GetComponent<Rigidbody>());
        }

        if (CurrentAction == ActionType.Paint)
        {
            if (bearRigidObject.GetComponent<Rigidbody>() != null)
            {
                Destroy(bearRigidObject.GetComponent<Rigidbody>());
            }
            
            ModelController.Instance.SetMainMaterial(MaterialType.Canvas);
        }
        brushesGUI.SetActive(CurrentAction == ActionType.Paint);
        bearMeshCollider.enabled = CurrentAction == ActionType.Paint;

        if (CurrentAction == ActionType.Weapon) {
            // A Rigidbody of mass 15 is added on entering weapon mode so the bear collider can be
            // pushed by physics; the block above removes it on leaving.
            bearCollider.gameObject.AddComponent<Rigidbody>();
            bearCollider.GetComponent<Rigidbody>().mass = 15f;
        }
        bearCollider.enabled = CurrentAction == ActionType.Weapon;
        bearInputColliders.SetActive(CurrentAction == ActionType.Weapon);
        animator.enabled = CurrentAction != ActionType.Weapon;
        weaponGUI.SetActive(CurrentAction == ActionType.Weapon);
      
        
        //Activate GameActionObject, Turn Off another
        for (int i = 0; i < actionsObjects.Length; i++)
        {
            actionsObjects[i].SetActive(i == index);
        }

        // Both resets tween the bear collider back to a fixed world pose, rotation (270, 0, 180)
        // over 0.3 s and position (0, -1.5, -5) over 0.2 s, undoing pushes left from weapon mode.
        ResetRotation();
        ResetPosition();
    }

    private void ResetRotation() {
        HOTween.To(bearCollider.transform, 0.3f, "eulerAngles", new Vector3(270, 0, 180));
    }

    private void ResetPosition() {
        HOTween.To(bearCollider.transform, 0.2f, "position", new Vector3(0, -1.5f, -5f));
    }
}
