/*
 * Drives the rewarded-video buttons and the banner ad through the simulated host. Each test calls
 * World.Start, builds its objects inactive, fills private fields where needed, activates them and
 * runs frames, then fires UI events directly and checks money, saved data or the host log. The
 * banner test serves the advertiser code and a small image from a local HttpListener on a
 * background task. It polls MGA's private static AdStatus field by reflection until the banner is
 * shown.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Vallatra.Ad;
using VallaTra.Data;
using VallaTra.Game;
using VallaTra.Menu.Upgrades;
using VallaTra.Rewards;
using Xunit;

namespace VallaTra.Tests
{
    /// <summary>
    /// Rewarded videos: a reward button click pays 40 coins times the economy upgrade level (at least 1). The banner
    /// rotator: a banner fetched from the network code's address, its click and its close cross.
    /// </summary>
    public class AdTests
    {
        [Theory]
        [InlineData(0, 40)] // a level under 1 counts as 1
        [InlineData(2, 80)]
        public void UpgradeShopRewardButtonPaysByEconomyLevel(int economyLevel, int paid)
        {
            World.Start();
            GameScene game = Scenes.BuildGame();
            GameData data = game.gameData;
            // Set before the first frame and before the shop opens: level 2 pays 40 × 2 = 80, and
            // level 0 is raised to 1 and pays 40.
            data.upgradeData.GetUpgradeByName("economyUpgrName").CurrentUpgradeLevel = economyLevel;
            Host.RunFrame();
            game.upgradeOpenButton.onClick.Invoke();

            game.upgradeRewardButton.onClick.Invoke();

            Assert.Equal(paid, data.moneyData.Money);
        }

        [Fact]
        public void RewardControllerButtonPaysAndSaves()
        {
            string folder = World.Start();
            World.LoadGameData();
            var go = new GameObject("Rewards");
            // Kept inactive until Scenes.Set has stored the two buttons, so the controller has
            // them when it is activated.
            go.SetActive(false);
            var buttons = new[] { NewRewardButton("Video 1"), NewRewardButton("Video 2") };
            Scenes.Set(go.AddComponent<RewardController>(), "buttons", buttons);
            go.SetActive(true);
            Host.RunFrame();

            buttons[1].GetComponent<Button>().onClick.Invoke();

            // Reset clears the in-memory state, and the persistent path is pointed back at the
            // same folder. The fresh LoadGameData then can only see 40 coins if the click wrote
            // them to disk.
            Host.Reset();
            Host.SetPersistentDataPath(folder);
            Assert.Equal(40, World.LoadGameData().moneyData.Money);
        }

        [Fact]
        public void BannerFromTheRotatorOpensTheOfferAndItsCrossClosesIt()
        {
            World.Start();
            // Port 0 makes the OS pick a free port. The probe is stopped at once so the
            // HttpListener can take that port for the site address.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string site = "http://localhost:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            using var listener = new HttpListener();
            listener.Prefixes.Add(site);
            listener.Start();
            string reply = "<a img=\"" + site + "banner.png\" href=\"https://advertiser.example/offer\">";
            // Answers /banner.png with four fixed bytes and every other path, the rotator script
            // included, with the anchor markup. GetContext blocks, so the loop runs off the test
            // thread until the listener stops.
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context = listener.GetContext();
                    byte[] body = context.Request.Url.AbsolutePath == "/banner.png" ? new byte[] { 137, 80, 78, 71 } : Encoding.UTF8.GetBytes(reply);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            var go = new GameObject("Ad");
            go.SetActive(false);
            // The rotator's address is carried inside the advertiser code, which is set while the
            // object is still inactive.
            go.AddComponent<MGA>().AdvertiserCode = "<script src=\"" + site + "actionpay/rotator\"></script>";
            go.SetActive(true);

            RunUntilBannerShown();
            // The screen is 1280 × 720 and the banner spans x 320..960, y 72..713, so (640, 400)
            // lands on it and should log an OpenURL for the offer.
            Host.ClickGUI(new Vector2(640, 400));
            Host.RunFrame();
            Assert.Contains("OpenURL: https://advertiser.example/offer", Host.Log);

            MGA.ShowAd();
            RunUntilBannerShown();
            // (1000, 50) lies in the close cross (x 960..1032, y 36..108) and outside the banner.
            // AdStatus should become -1, and the log should still hold only the first OpenURL.
            Host.ClickGUI(new Vector2(1000, 50));
            Host.RunFrame();
            Assert.Equal(-1, AdStatus());
            Assert.Single(Host.Log, line => line.StartsWith("OpenURL"));
        }

        private static int AdStatus()
        {
            // The tests read the value 4 as the banner being shown and -1 as the banner being
            // closed.
            return (int)typeof(MGA).GetField("AdStatus", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        }

        // At a 1280 x 720 screen the banner lies at (320, 72, 640, 641) and its close cross at (960, 36, 72, 72).
        private static void RunUntilBannerShown()
        {
            var clock = Stopwatch.StartNew();
            // The wait is bounded by 10 s of wall-clock time, because the HTTP replies come from
            // another thread; the 1 ms sleep lets them arrive. If the banner never shows, the
            // final assert fails.
            while (AdStatus() != 4 && clock.Elapsed.TotalSeconds < 10)
            {
                Host.RunFrame();
                Thread.Sleep(1);
            }
            Assert.Equal(4, AdStatus());
        }

        private static RewardVideoButton NewRewardButton(string name)
        {
            var go = new GameObject(name);
            // The Button goes on first, on the same object, so the test can reach the click
            // through GetComponent<Button>.
            go.AddComponent<Button>();
            return go.AddComponent<RewardVideoButton>();
        }
    }
}
