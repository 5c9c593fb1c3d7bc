using UnityEngine;

/// <summary>
/// One stage on the map, named by its three-digit stage number.
/// </summary>
public class StageIcon : MonoBehaviour
{
    public UISprite lockIcon;
    public UISprite sprite;

    private int StageNumber { get { return int.Parse(name); } }

    // Stages past the next playable one show the lock, the rest their sprite.
    public void Init()
    {
        bool locked = StageNumber > WorldManager.GetStageStarsCount() + 1;
        lockIcon.gameObject.SetActive(locked);
        sprite.gameObject.SetActive(!locked);
    }

    // NGUI's click: chooses this stage and opens the ready window, cleared or not.
    void OnClick()
    {
        if (lockIcon.gameObject.activeSelf)
        {
            return;
        }

        StageSelectManager stageSelectManager = (StageSelectManager)FindObjectOfType(typeof(StageSelectManager));
        stageSelectManager.SendMessage("SetCameraTargetIcon", name);
        stageSelectManager.OpenReadyWindow(StageNumber <= WorldManager.GetStageStarsCount());
    }
}
