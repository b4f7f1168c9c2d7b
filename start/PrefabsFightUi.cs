using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The panels of the hero's death: the lose panel (game over and its clue line) and the
        /// progress panel (one score row per counter, the sum, the coming reward, Space to restart).
        /// </summary>
        static void FitUiForFight(GameObject canvas)
        {
            var lose = Build.Child<LosePanel>("LosePanel", canvas.transform);
            lose.RootGo = Build.Go("Root", lose.transform);
            lose.BgGroup = Build.Group("Bg", lose.RootGo.transform);
            lose.NameGroup = Build.Group("NameGroup", lose.RootGo.transform);
            lose.ZuGroup = Build.Group("ZuGroup", lose.RootGo.transform);
            lose.NameText = Build.Child<Text>("GameOverText", lose.NameGroup.transform);
            lose.ZuText = Build.Child<Text>("GameOverClue", lose.ZuGroup.transform);

            var progress = Build.Child<ProgressPanel>("ProgressPanel", canvas.transform);
            progress.RootGo = Build.Go("Root", progress.transform);
            progress.BgGroup = Build.Group("Bg", progress.RootGo.transform);
            progress.Title = Build.Text("ProgressTitle", progress.RootGo.transform);
            progress.SpaceToRestartText = Build.Text("SpaceToRestart", progress.RootGo.transform);
            // The restart prompt names the key to press, as the title's does.
            progress.SpaceToRestartText.gameObject.AddComponent<LocalizationItem>().Key = "key_Space";
            progress.OnShow = new UnityEngine.Events.UnityEvent();
            var scores = Build.Child<ProgressScoreController>("Scores", progress.RootGo.transform);
            Build.Fill(scores);
            var row = Prefab("ProgressScore");
            Blackboard(row, ("RuleText", Build.Text("RuleText", row.transform)), ("ScoreText", Build.Text("ScoreText", row.transform)));
            scores.ScorePrefab = row.GetComponent<ReferenceBlackBoard>();
            progress.ScoreController = scores;
        }
    }
}
