/*
 * Runs the upgrade shop panel. The open button shows the panel, builds one UpgradeElement row per
 * UpgradeData entry, pauses game time and scales the panel in; the close button hides it and
 * resumes time. Start stores MoneyData and SaveData in static fields, and the static Buy, Save and
 * CanPlayerBuyUpgrade that the rows call depend on them. Buy and ForceUpgrade raise the static
 * Upgraded event, which rebuilds the rows here and lets other subscribers recompute their stats.
 */
using VallaTra.Data;
using VallaTra.Game;
using Vallatra.Ad;
using VallaTra.Utils;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Menu.Upgrades
{
	public class UpgradeController : MonoBehaviour
	{
		[Header("Open-Close refs")]
		[SerializeField]
		private GameObject upgradeGameobject;
		[SerializeField]
		private Button openButton;
		[SerializeField]
		private Button closeButton;

		[Header("Other refs")]
		[SerializeField]
		private Text moneyText;
		[SerializeField]
		private RewardVideoButton reward;
		[SerializeField]
		private RectTransform upgradeRect;
		[SerializeField]
		private GameObject upgradePrefab;
		[SerializeField]
		private Transform container;
		[SerializeField]
		private GameTimeController time;

		private UpgradeData data;
		private static SaveData saveData;
		private static MoneyData moneyData;
		public static Action Upgraded;


		private Color moneyTextColor;
		private List<GameObject> upgradesElementList;

		private void Start()
		{
			openButton.onClick.AddListener(delegate
			{
				upgradeGameobject.SetActive(true);
				FillContainerWithData();
				time.Pause();
				upgradeRect.localScale = Vector3.zero;
				// SetUpdate(true) makes the half-second scale tween ignore Unity's time scale.
				upgradeRect.DOScale(1f, 0.5f).SetUpdate(true);
			});

			closeButton.onClick.AddListener(delegate
			{
				upgradeGameobject.SetActive(false);
				time.Resume();
			});

			data = Singleton<GameData>.Instance.upgradeData;
			moneyData = Singleton<GameData>.Instance.moneyData;
			saveData = Singleton<GameData>.Instance.saveData;

			upgradesElementList = new List<GameObject>();
			moneyData.MoneyChanged += FillContainerWithData;
			SetupContainer();
			Upgraded += FillContainerWithData;
			moneyTextColor = moneyText.color;
			Singleton<GameData>.Instance.moneyData.MoneyChanged += ChangeMoneyText;
			ChangeMoneyText();
			// The reward is 40 times the economy upgrade level, with levels below 1 counted as 1:
			// level 0 gives 40 and level 3 gives 120. This handler reads the level at the moment
			// the reward is granted.
			reward.SetReward(()=> {
				int multiplier = Singleton<GameData>.Instance.upgradeData.GetUpgradeByName("economyUpgrName").CurrentUpgradeLevel;
				if (multiplier < 1)
				{
					multiplier = 1;
				}
				Singleton<GameData>.Instance.moneyData.Money += 40 * multiplier;
			});
		}

		private void ChangeMoneyText()
		{
			moneyText.text = Singleton<GameData>.Instance.moneyData.Money.ToString();
			// The flash runs only while the label is active: it turns green over 0.4 seconds, then
			// returns over 0.2 seconds to the color captured in Start.
			if (moneyText.IsActive())
			{
				moneyText.DOColor(Color.green, 0.4f).OnComplete(delegate
				{
					moneyText.DOColor(moneyTextColor, 0.2f);
				});
			}
		}

		/// <summary>
		/// Upgraded is static and outlives this object, so its handler is removed here along with
		/// the money subscriptions.
		/// </summary>
		private void OnDestroy()
		{
			moneyData.MoneyChanged -= FillContainerWithData;
			Singleton<GameData>.Instance.moneyData.MoneyChanged -= ChangeMoneyText;
			Upgraded -= FillContainerWithData;
		}

		public void FillContainerWithData()
		{
			// While the panel is hidden, money changes and upgrades skip the rebuild; opening the
			// panel rebuilds the rows in any case.
			if (!container.gameObject.activeInHierarchy)
			{
				return;
			}
			// Old rows are destroyed before new ones are made, so the list holds only the rows
			// from the latest build.
			for (int i = 0; i < upgradesElementList.Count; i++)
			{
				Destroy(upgradesElementList[i]);
			}
			upgradesElementList.Clear();

			foreach (UpgradeData.UpgradeInfo element in data)
			{
				GameObject go = Instantiate(upgradePrefab, container, false);
				upgradesElementList.Add(go);
				UpgradeElement upgradeElement = go.GetComponent<UpgradeElement>();
				upgradeElement.upgradeControllerRef = this;
				upgradeElement.SetupUpgrade(element);
			}

            // This reward replaces the handler set in Start and uses the economy level captured at
            // this rebuild, with the same 40-per-level rule and a minimum of 1.
            int multiplier = Singleton<GameData>.Instance.upgradeData.GetUpgradeByName("economyUpgrName").CurrentUpgradeLevel;
            if (multiplier < 1)
            {
                multiplier = 1;
            }
            reward.SetReward(() => {
                Singleton<GameData>.Instance.moneyData.Money += 40 * multiplier;
            });
        }

		/// <summary>
		/// The balance is not checked here, so callers check CanPlayerBuyUpgrade first.
		/// </summary>
		internal static void Buy(int price)
		{
			moneyData.Money -= price;
			Upgraded?.Invoke();
		}
		public void ForceUpgrade()
        {
			Upgraded?.Invoke();
        }
		internal static void Save()
		{
			saveData.Save();
		}

		private void SetupContainer()
		{
		}

		/// <summary>
		/// Only affordability is checked here, not the level cap.
		/// </summary>
		internal static bool CanPlayerBuyUpgrade(UpgradeData.UpgradeInfo info)
		{
			return moneyData.Money >= info.Price;
		}

		private float CalculateContainerHeight()
		{
			return data.Count * (upgradePrefab.GetComponent<RectTransform>().sizeDelta.y + 30f);
		}
	}
}
