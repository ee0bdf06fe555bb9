/*
 * Whenever the stage-select dialog starts initializing, it reloads config data; if defaultConfigID
 * is set, it also queues a handler that overrides the default and selects that config.
 */
using UnityEngine;

public class ConfigInterface : MonoBehaviour {
	
	public string defaultConfigID = string.Empty;

	void Start() {
        DialogConsoleSelectStage.EventStartInitializing += ReloadConfig;
	}

    public void OnDestroy() {
        DialogConsoleSelectStage.EventStartInitializing -= ReloadConfig;
    }

	void selectDefaultConfig() {
		if (defaultConfigID.Length > 0) {
			ConfigManager.singleton.overrideDefaultConfig(defaultConfigID);
			ConfigManager.singleton.SelectConfig(defaultConfigID);
		}
	}

    void ReloadConfig(DialogConsoleSelectStage coDialog) {

        ConfigManager.singleton.ReloadData();

        if (defaultConfigID.Length > 0) {
            // This subscribes only after ReloadData is called, so selectDefaultConfig runs when
            // the manager reports that loading is complete.
            ConfigManager.singleton.OnLoadingComplete += selectDefaultConfig;
        }
	}
}
