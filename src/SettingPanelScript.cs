using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Settings popup. Its sound Toggle mirrors SOUND_ON (1 on, 0 off), which the table's sounds read.
/// </summary>
public class SettingPanelScript : MonoBehaviour
{
    public Toggle Sound;

    void Awake()
    {
        Sound.onValueChanged.AddListener(onSoundChanged);
    }

    public void ShowPopup()
    {
        Sound.isOn = SecurePlayerPrefs.GetInt("SOUND_ON") == 1;
    }

    void onSoundChanged(bool on)
    {
        SecurePlayerPrefs.SetInt("SOUND_ON", on ? 1 : 0);
    }
}
