/*
 * Fills one mission row with its description, its progress while unfinished, its reward, and which
 * of the collect, skip or done elements is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionFrame : MonoBehaviour
{
    public Text descriptionText;
    public Text progressText;
    public Text rewardText;
    public GameObject collectButtonObject;
    public GameObject skipButtonObject;
    public GameObject doneObject;

    public void UpdateView(MissionsManager.ActiveMission mission)
    {
        descriptionText.text = MissionsBoardController.GetMissionDescription(mission);
        progressText.text = mission.isDone ? string.Empty : mission.GetMissionProgressString();
        rewardText.text = "+" + mission.reward;

        // Collect shows for a finished mission not yet collected or skipped. Done shows for every
        // other finished mission, and skip needs an unfinished mission plus an allowed skip.
        bool canCollect = mission.isDone && !mission.isCollected && !mission.isSkipped;
        collectButtonObject.SetActive(canCollect);
        skipButtonObject.SetActive(!mission.isDone && MissionsManager.Instance.missionBoardController.CanSkipMission());
        doneObject.SetActive(mission.isDone && !canCollect);
    }
}
