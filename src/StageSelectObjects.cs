/*
 * Decorates the stage-select screen: Start picks the two cloud sprites for the current world mode,
 * and the first Update places each Facebook friend's icon on the stage they reached. Friends are
 * paired by index across two lists on the shared FacebookWindow instance; a friend's stage is one
 * past their score for the matching application, and the icon is cloned under the stage icon whose
 * name is that number padded to three digits.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageSelectObjects : MonoBehaviour
{
	public List< UISprite > birds = new List< UISprite >();
	public List< Vector3 > birdMoves = new List< Vector3 >();
    public UISprite cloud1;
    public UISprite cloud2;
    


    void Start()
    {
        // Normal and Difficult have their own sprites; any other mode uses the _3 set.
        switch (WorldManager.worldMode)
        {
            case WorldManager.Mode.Normal :
                cloud1.spriteName = "object_1";
                cloud2.spriteName = "object_2";
                break;
            case WorldManager.Mode.Difficult :
                cloud1.spriteName = "object_1_2";
                cloud2.spriteName = "object_2_2";
                break;
            default :
                cloud1.spriteName = "object_1_3";
                cloud2.spriteName = "object_2_3";
                break;
        }
    }

    /// <summary>
    /// Makes the friend-icon pass run once, on the first frame after Start.
    /// </summary>
    private bool lateInitFinish = false;
	void Update()
	{
		if (lateInitFinish == false)
        {
            lateInitFinish = true;

            // Stops at the shorter list, since both are indexed by i.
            for (int i = 0; i < FacebookWindow.instance.friendIndexList.Count && i < FacebookWindow.instance.friendsGraph.Count; ++i)
            {
				Debug.Log("AAAAAAAh_" + i);
				int stageNumber = 0;
				if(FacebookWindow.instance.friendsGraph[i].scores != null && FacebookWindow.instance.friendsGraph[i].scores.data != null)
				{
					for(int j = 0; j < FacebookWindow.instance.friendsGraph[i].scores.data.Length; ++j)
					{
						// If several entries match, the last one wins.
						if(FacebookWindow.instance.friendsGraph[i].scores.data[j].application.id == "YOUR_FACEBOOK_APP_ID")
						{
							stageNumber = FacebookWindow.instance.friendsGraph[i].scores.data[j].score + 1;
						}
					}
				}
				Debug.Log("AAAAAAAi_" + FacebookWindow.instance.friendsGraph[i].name + FacebookWindow.instance.friendIndexList[i].userName.text);
				if(stageNumber <= 0)continue;
				Debug.Log("AAAAAAAj_");
				
                StageSelectManager stageSelectManager = (StageSelectManager)FindObjectOfType(typeof(StageSelectManager));
                
				StageIcon stageIcon = null;
				for(int j = 0; j < stageSelectManager.stageIconsAll.Count; ++j)
				{
					// Example: score 4 gives stage 5, matched against an icon named "005".
					if(stageSelectManager.stageIconsAll[j].name == stageNumber.ToString("000"))
					{
						stageIcon = stageSelectManager.stageIconsAll[j];
						break;
					}
				}
                Debug.Log("AAAAAAAj2_");
                if(stageIcon == null)continue;
				Debug.Log("AAAAAAAk_");
                // The clone is parented to the stage icon, so the scale and position below are
                // relative to it.
                MeshRenderer icon = Instantiate(FacebookWindow.instance.friendIndexList[i].icon) as MeshRenderer;
				Debug.Log("AAAAAAAk1_" + icon);
                icon.transform.parent = stageIcon.transform;
                Debug.Log("AAAAAAAk2_" + stageIcon);
				icon.transform.localScale = new Vector3(75, 75, 1);
                Debug.Log("AAAAAAAk3_");
                icon.transform.localPosition = new Vector3( 0, 60, -2000 );
                Debug.Log("AAAAAAAk4_");
            }
        }
	}

    private void InitFriendIcons()
    {
    }
}
