using System;
using System.IO;
using UnityEngine;
using VallaTra.Data;
using VallaTra.Utils;

namespace Example
{
    /// <summary>
    /// Plays Unity's part: opens the menu, presses Play, lets the game scene run, shows the HUD and
    /// quits, so the game saves under ~/.vallatra. A second run loads that save.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".vallatra");
            Directory.CreateDirectory(folder);
            Host.SetPersistentDataPath(folder);

            GameScene game = null;
            Host.RegisterScene("game", () => game = Scenes.BuildGame());
            MenuScene menu = Scenes.BuildMenu();
            Host.RunFrames(2);
            Console.WriteLine("Menu: pressing Play");
            menu.playButton.onClick.Invoke();
            while (game == null)
            {
                Console.WriteLine("Loading: " + menu.loadingProgress.fillAmount.ToString("P0"));
                Host.RunFrame();
            }

            Host.RunFrames(2);
            var hero = Singleton<GameData>.Instance.skillData.GetPlayerStats();
            if (game.nameMenu.activeSelf)
            {
                Console.WriteLine("First launch: the name and sex menu is open; naming the hero Valla");
                game.nameInput.text = "Valla";
                game.femaleButton.onClick.Invoke();
                game.startGameButton.onClick.Invoke();
                Console.WriteLine("Tutorial shown: " + game.tutorialWindow.activeSelf + "; closing it");
                game.tutorialCloseButton.onClick.Invoke();
            }
            else
            {
                Console.WriteLine("Loaded from the save: " + hero.Name + ", " + hero.gender + ", level " + hero.Level + ", xp " + hero.CurrentXp);
            }

            Host.RunSeconds(5);
            Console.WriteLine("HUD: coins " + game.coinLabel.text + ", food " + game.foodText.text
                + ", health " + game.healthImage.fillAmount.ToString("P0") + ", energy " + game.energyImage.fillAmount.ToString("P0")
                + ", xp bar " + game.xpBar.anchorMax.x.ToString("P0") + ", scores " + game.scoresText.text);
            Console.WriteLine("Hero: " + hero.Name + ", level " + hero.Level + ", xp " + hero.CurrentXp + "/" + hero.NeedXpForLevelUp);
            Application.Quit();
        }
    }
}
