/*
 * Loads sound configs into a dictionary keyed by id and plays them through LeanAudio. It also
 * keeps the mute and vibrate settings in saved player data as 0/1 ints, flipped with 1 - value.
 * Mute is mirrored into AudioListener.volume. A looping sound is remembered by name on its first
 * play so it can be paused and resumed.
 */
using System.Collections.Generic;
using MoreMountains.NiceVibrations;
using UnityEngine;

public class AudioManager
{
    public Dictionary<int, AudioConfigItem> configs = new Dictionary<int, AudioConfigItem>();

    public Dictionary<AUDIO_SFX, AudioSource> loop_audios = new Dictionary<AUDIO_SFX, AudioSource>();

    public AudioManager()
    {
        InitAudios();
    }

    void InitAudios()
    {
        // id, file and volume are parallel arrays indexed together, and configs.Add throws on a
        // repeated id.
        for (int i = 0; i < TSingleton<Global>.Singleton.configManager.audioConfig.id.Length; i++)
        {
            AudioConfigItem item = new AudioConfigItem();
            item.id = TSingleton<Global>.Singleton.configManager.audioConfig.id[i];
            item.file = TSingleton<Global>.Singleton.configManager.audioConfig.file[i];
            item.volume = TSingleton<Global>.Singleton.configManager.audioConfig.volume[i];

            configs.Add(item.id, item);
        }

        //初始化静音
        AudioListener.volume = 1 - TSingleton<Global>.Singleton.saveManager.playerData.mute;
    }

    public void ToggleMute()
    {
        // Example: 0 becomes 1. The value is saved before the listener volume is updated.
        TSingleton<Global>.Singleton.saveManager.playerData.mute = 1 - TSingleton<Global>.Singleton.saveManager.playerData.mute;

        TSingleton<Global>.Singleton.saveManager.SaveData();

        AudioListener.volume = 1 - TSingleton<Global>.Singleton.saveManager.playerData.mute;
    }

    public bool IsMute()
    {
        return TSingleton<Global>.Singleton.saveManager.playerData.mute == 1;
    }

    public void ToggleVibrate()
    {
        TSingleton<Global>.Singleton.saveManager.playerData.vibrate = 1 - TSingleton<Global>.Singleton.saveManager.playerData.vibrate;

        TSingleton<Global>.Singleton.saveManager.SaveData();
    }

    public bool IsVibrate()
    {
        return TSingleton<Global>.Singleton.saveManager.playerData.vibrate == 1;
    }

    public AudioSource PlaySFX(AUDIO_SFX name, bool loop = false)
    {

        // Returns null while muted, and also when the id has no config, so callers must allow for
        // null.
        if (TSingleton<Global>.Singleton.saveManager.playerData.mute == 1)
        {
            return null;
        }

        AudioSource source = null;
        if (configs.ContainsKey((int)name))
        {
            var config = configs[(int)name];
            source = LeanAudio.play(ResourceHelper.LoadAudio(config.file), config.volume, loop);
            source.loop = loop;
            // Only the first looping source per name is kept, so pause and resume affect that
            // source alone.
            if (loop && !loop_audios.ContainsKey(name))
            {
                loop_audios.Add(name, source);
            }
        }

        return source;
    }

    public void Vibrate(VIBRATE_TYPE type)
    {
        if (IsVibrate())
        {
            // Only LIGHT produces a haptic; any other type does nothing.
            if(type == VIBRATE_TYPE.LIGHT)
            {
                MMVibrationManager.Haptic(HapticTypes.LightImpact);
            }
        }
    }

    public void PauseLoopAudio(AUDIO_SFX name)
    {
        // Names never played with loop set are ignored here and in ResumeLoopAudio.
        if (loop_audios.ContainsKey(name))
        {
            loop_audios[name].Pause();
        }
    }

    public void ResumeLoopAudio(AUDIO_SFX name)
    {
        if (loop_audios.ContainsKey(name))
        {
            loop_audios[name].Play();
        }
    }
}
