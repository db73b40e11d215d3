/*
 * Keeps one persistent audio manager that plays background music and one-shot sound effects by
 * instantiating prefabs as its children. Volumes load from PlayerPrefs at Start and are mapped
 * onto two mixer parameters. Each music request cancels pending invokes and replaces the single
 * current music object. Non-looping tracks schedule a coroutine that picks the next random track
 * from the same list when the clip ends. Named effects are dropped when far from the player, then
 * taken round-robin from per-kind arrays or looked up by prefab name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{
    public AudioMixer musicMixer;

    private GameObject musicObj;

    public bool ifCreditsFromMenu { get; set; }

    public GameObject mus_doctorRoom;

    public GameObject mus_hospitalSad1;
    public GameObject mus_hospitalSad2;


    public GameObject mus_realAction1;
    public GameObject mus_realAction2;

    public GameObject mus_longGlitch;

    [Space(10)]
    public GameObject mus_boat;

    public GameObject mus_kitchen;

    [Space(10)]
    public GameObject mus_Hub;

    public GameObject[] mus_battle;

    public GameObject mus_boss1;
    public GameObject mus_boss2;
    public GameObject mus_boss3;
    public GameObject mus_boss4;

    public GameObject[] mus_idle;

    public GameObject mus_menu;


    [Space(10)]
    public GameObject[] snd_allOneTimeSounds;

    public GameObject[] snd_ggRuns;
    /// <summary>
    /// Each ...Num field is the next index into the array above it and wraps to zero after that
    /// array's last element.
    /// </summary>
    private int snd_ggRunsNum = 0;

    public GameObject[] snd_ggRuns_real;
    private int snd_ggRuns_realNum = 0;

    public GameObject[] snd_ggGetCoins;
    private int snd_ggGetCoinsNum = 0;

    [Space(3)]
    [Space(3)]
    public GameObject[] snd_BigHeadAttacks;
    private int snd_BigHeadAttacksNum = 0;

    public GameObject[] snd_BigHeadDeaths;
    private int snd_BigHeadDeathsNum = 0;

    public GameObject[] snd_BigHeadGetHits;
    private int snd_BigHeadGetHitsNum = 0;

    [Space(5)]
    public GameObject[] snd_LaserHeadAttacks;
    private int snd_LaserHeadAttacksNum = 0;

    public GameObject[] snd_LaserHeadDeaths;
    private int snd_LaserHeadDeathsNum = 0;

    public GameObject[] snd_LaserHeadGetHits;
    private int snd_LaserHeadGetHitsNum = 0;

    public GameObject[] snd_LaserHeadPreAttacks;
    private int snd_LaserHeadPreAttacksNum = 0;


    [Space(5)]
    public GameObject[] snd_Spawns;
    private int snd_SpawnsNum = 0;


    [Space(3)]
    public GameObject[] snd_BombBooms;
    private int snd_BombBoomsNum = 0;

    public GameObject[] snd_BombPreBooms;
    private int snd_BombPreBoomsNum = 0;

    public GameObject[] snd_BombGroundeds;
    private int snd_BombGroundedsNum = 0;

    public GameObject[] snd_BombJumps;
    private int snd_BombJumpsNum = 0;

    public GameObject[] snd_BomHiteds;
    private int snd_BomHitedsNum = 0;

    [Space(5)]
    public GameObject[] snd_ggGetDamages;
    private int snd_ggGetDamagesNum = 0;

    /// <summary>
    /// AudioSources started by PlaySoundByNameAndWaitForStop, kept so StopWaitingSound can remove
    /// them by clip name.
    /// </summary>
    List<AudioSource> soundsWaitForStop = new List<AudioSource>();

    private static SoundManager _instance;

    public bool MusicOn = true;
    public bool SfxOn = true;

    [Range(0, 1)]
    public float MusicVolume = 1f;

    [Range(0, 1)]
    public float SfxVolume = 1f;

    void Awake()
    {
        ifCreditsFromMenu = false;

        // Any second instance, such as one in a newly loaded scene, destroys itself so the first
        // one keeps playing.
        SoundManager[] objs = FindObjectsOfType<SoundManager>();

        if (objs.Length > 1)
        {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {

        // An empty or missing preference falls back to full volume 1.
        string someStr = PlayerPrefs.GetString("music_volume_PT");
        if (!string.IsNullOrEmpty(someStr))
        {
            ChangeMusVolume(float.Parse(someStr));
        }
        else
        {
            ChangeMusVolume(1);
        }

        string someStr2 = PlayerPrefs.GetString("sound_volume_PT");
        if (!string.IsNullOrEmpty(someStr2))
        {
            ChangeSfxVolume(float.Parse(someStr2));
        }
        else
        {
            ChangeSfxVolume(1);
        }
    }

    public void ChangeMusVolume(float some)
    {
        MusicVolume = some;

        // Maps 0..1 linearly onto -50..0 for the mixer. Example: 0.5 times 50 is 25, minus 50
        // gives -25, and 0 gives -50. The saved preference keeps the unmapped 0..1 value.
        some *= 50;
        some = -50+some;

        musicMixer.SetFloat("MusicVolume", some);

        PlayerPrefs.SetString("music_volume_PT", MusicVolume.ToString());
    }

    public void ChangeSfxVolume(float some)
    {
        SfxVolume = some;

        some *= 50;
        some = -50 + some;

        musicMixer.SetFloat("SoundVolume", some);
        PlayerPrefs.SetString("sound_volume_PT", SfxVolume.ToString());
    }

    public static SoundManager Instance
    {
        get
        {
            // Found lazily on first use; the result is null if no SoundManager exists in the
            // loaded scenes.
            if (_instance == null)
            {
                _instance = FindObjectOfType<SoundManager>();

            }
            return _instance;
        }
    }


    public void StopBackgroundMusic()
    {
        if (musicObj != null)
        {
            musicObj.GetComponent<AudioSource>().Stop();
            // Cancels are skipped when no music has been started. Stopping the coroutines ends a
            // pending chain, so no next track starts after the stop.
            CancelAllInvokes();
            StopAllCoroutines();
        }
    }

    public void PlayBgMusicSilent()
    {
        CancelAllInvokes();
        // Plays a random idle track without looping and passes its own name, so when the clip ends
        // the next random idle track follows. Integer Random.Range excludes the upper bound, so
        // any picked index is valid, but the array must not be empty.
        PlayBackgroundMusic(mus_idle[Random.Range(0, mus_idle.Length)] , false, "PlayBgMusicSilent");
    }

    public void PlayBgMusicBattle()
    {
        CancelAllInvokes();
        PlayBackgroundMusic(mus_battle[Random.Range(0, mus_battle.Length)], false, "PlayBgMusicBattle");
    }

    public void PlayIntroKitchen()
    {
        CancelAllInvokes();
        PlayBackgroundMusic(mus_kitchen, true);
    }

    public void PlayHubMusic()
    {
        CancelAllInvokes();
        PlayBackgroundMusic(mus_Hub, true);
    }

    public void PlayMainMenu()
    {
        CancelAllInvokes();
        PlayBackgroundMusic(mus_menu, true);
    }


    /// <summary>
    /// Numbers outside 0 to 3 only cancel invokes and leave the current music playing.
    /// </summary>
    public void PlayBossMus(int someNum)
    {
        CancelAllInvokes();

        if (someNum == 0) PlayBackgroundMusic(mus_boss1, true);
        else if (someNum == 1) PlayBackgroundMusic(mus_boss2, true);
        else if (someNum == 2) PlayBackgroundMusic(mus_boss3, true);
        else if (someNum == 3) PlayBackgroundMusic(mus_boss4, true);
    }

    public void PlayBossMus1()
    {
        CancelAllInvokes();
        PlayBackgroundMusic(mus_boss1, true);
    }

    public void PlayBossMus2()
    {
        CancelAllInvokes();
        PlayBackgroundMusic(mus_boss2, true);
    }

    public void PlayBossMus3()
    {
        CancelAllInvokes();
        PlayBackgroundMusic(mus_boss3, true);
    }

    public void PlayBossMus4()
    {
        CancelAllInvokes();
        PlayBackgroundMusic(mus_boss4, true);
    }

    public void PlayJump1Mus()
    {
        CancelAllInvokes();
        PlayBackgroundMusic(mus_realAction1, true);
    }

    public void PlayJump2Mus()
    {
        CancelAllInvokes();
        PlayBackgroundMusic(mus_realAction2, true);
    }

    public void PlayIntroBoat()
    {
        CancelAllInvokes();
        PlayBackgroundMusic(mus_boat, true);
    }

    public void PlayDoctorMus()
    {
        CancelAllInvokes();
        PlayBackgroundMusic(mus_doctorRoom, true);
    }

    public void PlaySad1Mus()
    {
        CancelAllInvokes();
        PlayBackgroundMusic(mus_hospitalSad1, true);
    }

    public void PlaySad2Mus()
    {
        CancelAllInvokes();
        PlayBackgroundMusic(mus_hospitalSad2, true);
    }

    public void PlayGlitchMus()
    {
        CancelAllInvokes();
        PlayBackgroundMusic(mus_longGlitch, true);
    }


    /// <summary>
    /// CancelInvoke does not stop coroutines. The track chain is ended by StopAllCoroutines in
    /// PlayBackgroundMusic and StopBackgroundMusic.
    /// </summary>
    public void CancelAllInvokes()
    {
        CancelInvoke();
    }

    /// <summary>
    /// Returns false without touching the current music when music is off or the prefab is missing.
    /// Otherwise the previous music object is destroyed and replaced. The prefab needs both an
    /// AudioSource and a DestroySound component.
    /// </summary>
    public bool PlayBackgroundMusic(GameObject someMusic, bool someLoop, string someInvoke = "")
    {
        if (!MusicOn)
            return false;

        if (!someMusic)
            return false;

        if (musicObj != null)
            Destroy(musicObj);

        // Spawned at the manager's position as its child, so it survives scene loads along with
        // the manager.
        musicObj = Instantiate(someMusic, transform.position, new Quaternion(0, 0, 0, 0), transform);


        AudioSource a = musicObj.GetComponent<AudioSource>();

        a.loop = someLoop;

        if (someLoop)
        {
            // Disabled right after instantiation, before its Start runs, so a looping track is not
            // destroyed after one clip length. Non-looping tracks keep it and remove themselves
            // when done.
            musicObj.GetComponent<DestroySound>().enabled = false;
        }

        // Ends any chain still waiting from a previous non-looping track so it cannot replace this
        // one.
        StopAllCoroutines();

        // Example: a 90 second battle clip schedules PlayBgMusicBattle 90 seconds later, which
        // picks another random battle track.
        if (!someLoop)
            StartCoroutine(PlaySomeMusicAfter(a.clip.length, someInvoke));

        a.Play();

        return true;
    }

    IEnumerator PlaySomeMusicAfter(float someTime, string somestr)
    {
        // Real time ignores Time.timeScale, so pausing the game does not delay the next track.
        yield return new WaitForSecondsRealtime(someTime);

        // Any other name, including the default empty string, ends the chain.
        if (somestr == "PlayBgMusicSilent")
            PlayBgMusicSilent();
        else if (somestr == "PlayBgMusicBattle")
            PlayBgMusicBattle();
    }

    public AudioSource PlaySound(GameObject Sfx, Vector3 Location)
    {
        if (!SfxOn)
            return null;

        // Parented to this persistent object. Play is not called here, so playback depends on the
        // prefab's AudioSource settings; null is returned when effects are off.
        GameObject soundObj = (GameObject)Instantiate(
                Sfx, Location, new Quaternion(0, 0, 0, 0), transform);

        AudioSource a = soundObj.GetComponent<AudioSource>();

        return a;
    }

    public void PlaySoundByNameAndWaitForStop(string Sfx, Vector3 Location)
    {
        // Sounds more than 14 units from the player are dropped. With no GameManager or no player,
        // every sound plays.
        if(GameManager.Instance && GameManager.Instance.Player != null)
        {
            Vector3 nextPos = GameManager.Instance.Player.transform.position - Location;

            if (nextPos.magnitude > 14f)
                return;

        }

        GameObject gameObj = null;

        // Height is forced to 20 after the distance check.
        Location.y = 20;

        foreach (GameObject g in snd_allOneTimeSounds)
        {
            if (g.name == Sfx)
            {
                gameObj = g;
                break;
            }
        }

        // Destroyed sources compare equal to null. Stepping i back after RemoveAt keeps the entry
        // that shifted into place from being skipped.
        for (int i = 0; i < soundsWaitForStop.Count; i++)
        {
            if(soundsWaitForStop[i] == null)
            {
                soundsWaitForStop.RemoveAt(i);
                i--;
            }
        }

        // When effects are off PlaySound returns null; that null entry is added here and pruned on
        // a later call.
        soundsWaitForStop.Add(PlaySound(gameObj, Location));
    }

    public void StopWaitingSound(string Sfx)
    {
        for(int i =0;i < soundsWaitForStop.Count; i++)
        {
            // Matches on the AudioSource clip name, not the prefab name, and removes only the
            // first match. Destroy here removes the AudioSource component and leaves its object.
            if (soundsWaitForStop[i] != null && soundsWaitForStop[i].clip.name == Sfx)
            {
                Destroy(soundsWaitForStop[i]);
                soundsWaitForStop.RemoveAt(i);
                break;
            }
        }
    }

    public void PlaySoundByName(string Sfx, Vector3 Location)
    {
        // A null name passes this check, falls to the default lookup, finds nothing and is logged.
        if (Sfx == string.Empty) return;

        if (GameManager.Instance && GameManager.Instance.Player != null)
        {
            Vector3 nextPos = GameManager.Instance.Player.transform.position - Location;

            if (nextPos.magnitude > 14f)
                return;

        }

        GameObject gameObj = null;

        // Each listed kind cycles through its array. Example: with three run sounds, successive
        // calls use indices 0, 1, 2, 0. Arrays used here must not be empty.
        switch (Sfx)
        {
            case "snd_BigHeadAttack":
                gameObj = snd_BigHeadAttacks[snd_BigHeadAttacksNum];
                snd_BigHeadAttacksNum++;
                if (snd_BigHeadAttacksNum == snd_BigHeadAttacks.Length) snd_BigHeadAttacksNum = 0;
                break;
            case "snd_LaserHeadAttack":
                gameObj = snd_LaserHeadAttacks[snd_LaserHeadAttacksNum];
                snd_LaserHeadAttacksNum++;
                if (snd_LaserHeadAttacksNum == snd_LaserHeadAttacks.Length) snd_LaserHeadAttacksNum = 0;
                break;
            case "snd_ggGetCoin":
                gameObj = snd_ggGetCoins[snd_ggGetCoinsNum];
                snd_ggGetCoinsNum++;
                if (snd_ggGetCoinsNum == snd_ggGetCoins.Length) snd_ggGetCoinsNum = 0;
                break;
            case "snd_BigHeadGetHit":
                gameObj = snd_BigHeadGetHits[snd_BigHeadGetHitsNum];
                snd_BigHeadGetHitsNum++;
                if (snd_BigHeadGetHitsNum == snd_BigHeadGetHits.Length) snd_BigHeadGetHitsNum = 0;
                break;
            case "snd_LaserHeadGetHit":
                gameObj = snd_LaserHeadGetHits[snd_LaserHeadGetHitsNum];
                snd_LaserHeadGetHitsNum++;
                if (snd_LaserHeadGetHitsNum == snd_LaserHeadGetHits.Length) snd_LaserHeadGetHitsNum = 0;
                break;
            case "snd_BigHeadDeath":
                gameObj = snd_BigHeadDeaths[snd_BigHeadDeathsNum];
                snd_BigHeadDeathsNum++;
                if (snd_BigHeadDeathsNum == snd_BigHeadDeaths.Length) snd_BigHeadDeathsNum = 0;
                break;
            case "snd_LaserHeadDeath":
                gameObj = snd_LaserHeadDeaths[snd_LaserHeadDeathsNum];
                snd_LaserHeadDeathsNum++;
                if (snd_LaserHeadDeathsNum == snd_LaserHeadDeaths.Length) snd_LaserHeadDeathsNum = 0;
                break;
            case "snd_LaserHeadPreAttack":
                gameObj = snd_LaserHeadPreAttacks[snd_LaserHeadPreAttacksNum];
                snd_LaserHeadPreAttacksNum++;
                if (snd_LaserHeadPreAttacksNum == snd_LaserHeadPreAttacks.Length) snd_LaserHeadPreAttacksNum = 0;
                break;
            case "snd_Spawn":
                gameObj = snd_Spawns[snd_SpawnsNum];
                snd_SpawnsNum++;
                if (snd_SpawnsNum == snd_Spawns.Length) snd_SpawnsNum = 0;
                break;

            case "snd_ggRun":
                gameObj = snd_ggRuns[snd_ggRunsNum];
                snd_ggRunsNum++;
                if (snd_ggRunsNum == snd_ggRuns.Length) snd_ggRunsNum = 0;
                break;
            case "snd_ggRuns_real":
                gameObj = snd_ggRuns_real[snd_ggRuns_realNum];
                snd_ggRuns_realNum++;
                if (snd_ggRuns_realNum == snd_ggRuns_real.Length) snd_ggRuns_realNum = 0;
                break;
            case "snd_BombBoom":
                gameObj = snd_BombBooms[snd_BombBoomsNum];
                snd_BombBoomsNum++;
                if (snd_BombBoomsNum == snd_BombBooms.Length) snd_BombBoomsNum = 0;
                break;
            case "snd_BombPreBoom":
                gameObj = snd_BombPreBooms[snd_BombPreBoomsNum];
                snd_BombPreBoomsNum++;
                if (snd_BombPreBoomsNum == snd_BombPreBooms.Length) snd_BombPreBoomsNum = 0;
                break;
            case "snd_BombGrounded":
                gameObj = snd_BombGroundeds[snd_BombGroundedsNum];
                snd_BombGroundedsNum++;
                if (snd_BombGroundedsNum == snd_BombGroundeds.Length) snd_BombGroundedsNum = 0;
                break;
            case "snd_BombJump":
                gameObj = snd_BombJumps[snd_BombJumpsNum];
                snd_BombJumpsNum++;
                if (snd_BombJumpsNum == snd_BombJumps.Length) snd_BombJumpsNum = 0;
                break;
            case "snd_BomHited":
                gameObj = snd_BomHiteds[snd_BomHitedsNum];
                snd_BomHitedsNum++;
                if (snd_BomHitedsNum == snd_BomHiteds.Length) snd_BomHitedsNum = 0;
                break;
            case "snd_ggGetDamage":
                gameObj = snd_ggGetDamages[snd_ggGetDamagesNum];
                snd_ggGetDamagesNum++;
                if (snd_ggGetDamagesNum == snd_ggGetDamages.Length) snd_ggGetDamagesNum = 0;
                break;

            default:
                // Other names must equal a prefab's name in snd_allOneTimeSounds; the first match
                // wins.
                foreach (GameObject g in snd_allOneTimeSounds)
                {
                    if (g.name == Sfx)
                    {
                        gameObj = g;
                        break;
                    }
                }
                break;
        }

        // Reached when no prefab matched; nothing plays.
        if(gameObj == null)
        {
            Debug.Log("No sound: " + Sfx);
            return;
        }

        PlaySound(gameObj, Location);
    }
}
