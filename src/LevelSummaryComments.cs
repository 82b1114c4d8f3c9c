/*
 * Holds pools of summary remarks and returns one of them at random for the current level.
 */
using UnityEngine;

public class LevelSummaryComments : MonoBehaviour
{
    public Comment[] comments;

    public Comment[] easyModeComments;

    public Comment RandomComment
    {
        get
        {
            // Level id 0 always gets the first remark and is never random.
            if (RFR_GameLevel.instance.Id == 0)
            {
                return comments[0];
            }

            // With easy mode on, about one call in five (Random.value above 0.8) draws from the
            // easy mode pool instead.
            if (RFR_GameManager.Instance.gameSaveData.isEasyModeOn && Random.value > 0.8f)
            {
                int index = Random.Range(0, easyModeComments.Length);
    
                return easyModeComments[index];
            }

            int random = Random.Range(0, comments.Length);

            return comments[random];
        }
    }
}
