/*
 * Keeps a two-value sound switch in PlayerPrefs and applies it as the global AudioListener volume:
 * 1 for On and 0 for Off. Start shows and applies the stored state, then wires both arrow buttons
 * to ChangeState. ChangeState takes the next value from soundEnumerator, stores it, and updates
 * both the volume and the label.
 */
using VallaTra.Utils;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Menu.Settings
{
	public class SoundSettings : MonoBehaviour
	{
		private enum SoundState { On, Off }

		[SerializeField] private Button moveRightButton;
		[SerializeField] private Button moveLeftButton;

		[SerializeField] private Text textCurrentState;

		private EnumGenerator<SoundState> soundEnumerator;

		private SoundState currentSoundState;

		private SoundState CurrentSoundState
		{
			get
			{
				// The state is stored as the enum name under the key "sndState", and it reads as
				// On when no value has been stored.
				return (SoundState)Enum.Parse(typeof(SoundState), PlayerPrefs.GetString("sndState", SoundState.On.ToString()));
			}
			set
			{
				PlayerPrefs.SetString("sndState", value.ToString());
			}
		}
		private void Start()
		{
			soundEnumerator = new EnumGenerator<SoundState>();
			SetStateText(CurrentSoundState);
			SetAudioSettings(CurrentSoundState);
			moveRightButton.onClick.AddListener(ChangeState);
			moveLeftButton.onClick.AddListener(ChangeState);

			// The generator is advanced here only when the stored state is On, so the first value
			// ChangeState receives depends on that stored state.
			if (CurrentSoundState == SoundState.On)
			{
				soundEnumerator.GetNext();
			}
		}

		private void SetStateText(SoundState currentSoundState)
		{
			// The label text comes from LocalizationService, using the enum name as the key.
			textCurrentState.text = Singleton<LocalizationService>.Instance.GetTextByKey(currentSoundState.ToString());
		}

		private void ChangeState()
		{
			CurrentSoundState = soundEnumerator.GetNext();
			SetAudioSettings(CurrentSoundState);
			SetStateText(CurrentSoundState);
		}

		private void SetAudioSettings(SoundState state)
		{
			int volume;
			if (state == SoundState.On)
			{
				volume = 1;
			}
			else
			{
				volume = 0;
			}
			AudioListener.volume = volume;
		}
	}
}
