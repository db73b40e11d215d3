/*
 * Switches background music when its object is enabled again, choosing the track from its flags.
 */
using UnityEngine;

public class MusicInRoom : MonoBehaviour
{
    private int someINt = 0;

    public bool ifBattle = false;
    public bool ifBoss = false;
    public int bossMusNum;

    public bool ifHub = false;

    public bool ifDreamIdle = false;

    public bool ifSad1 = false;
    public bool ifSad2 = false;

    public bool ifDoctorRoom = false;

    public bool ifRealAction1 = false;
    public bool ifRealAction2 = false;

    public bool ifMusRiver = false;

    public bool ifMusGlitch = false;

    public bool NO_CHANGE = false;
    public bool NO_MUSIC = false;

    private void OnEnable()
    {
        // The first OnEnable only counts and returns, so music changes on later enables only.
        if(someINt == 0)
        {
            someINt++;
            return;
        }

        // NO_CHANGE keeps the current music and wins over NO_MUSIC. After these, the track flags
        // are checked in order, the first true one wins, and with none set the idle music plays.
        if (NO_CHANGE) return;
        if (NO_MUSIC)
        {
            SoundManager.Instance.StopBackgroundMusic();
            return;
        }

        if (ifBattle) SoundManager.Instance.PlayBgMusicBattle();
        else if (ifBoss) SoundManager.Instance.PlayBossMus(bossMusNum);
        else if (ifDreamIdle) SoundManager.Instance.PlayBgMusicSilent();
        else if (ifHub) SoundManager.Instance.PlayHubMusic();
        else if (ifSad1) SoundManager.Instance.PlaySad1Mus();
        else if (ifSad2) SoundManager.Instance.PlaySad2Mus();
        else if (ifDoctorRoom) SoundManager.Instance.PlayDoctorMus();
        else if (ifRealAction1) SoundManager.Instance.PlayJump1Mus();
        else if (ifRealAction2) SoundManager.Instance.PlayJump2Mus();
        else if (ifMusRiver) SoundManager.Instance.PlayIntroBoat();
        else if (ifMusGlitch) SoundManager.Instance.PlayGlitchMus();
        else SoundManager.Instance.PlayBgMusicSilent();
    }
}
