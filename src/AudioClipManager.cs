/*
 * Plays the game's music and sound effects from one manager that survives scene loads. The first
 * instance to wake registers itself in the static instance field, and GetInstance returns that
 * field to callers. Each effect method checks the static isSound flag and, when it is set, plays
 * one assigned clip through soundSource with PlayOneShot, so several effects can overlap on that
 * source. Music goes through a separate musicSource: PlayMusic starts it only while isMusic is
 * set, and PauseMusic pauses it. Effect methods that read fixed slots of clip arrays depend on
 * those arrays being filled far enough in the inspector.
 */
using UnityEngine;

public class AudioClipManager : MonoBehaviour
{
    // ==== Main ===
    public static AudioClipManager instance;
    /// <summary>
    /// Static, so the switch is shared by every manager and survives scene loads; it is read on
    /// each call, so clearing it only silences effects started afterwards.
    /// </summary>
    public static bool isSound = true;
    /// <summary>
    /// Read only when PlayMusic starts playback; clearing it does not stop music that is already
    /// playing, so PauseMusic is needed for that.
    /// </summary>
    public static bool isMusic = true;

    public AudioSource soundSource;
    /// <summary>
    /// Kept apart from soundSource so that pausing music never cuts off effects that are still
    /// playing.
    /// </summary>
    public AudioSource musicSource;

    // ==== Music ====
    public AudioClip menuMusic;
    public AudioClip gameMusic;
    public AnimationClip fadeClip;

    // ==== SFX ====
    public AudioClip sfxButtonTap;
    public AudioClip sfxButtonRelease;

    public AudioClip sfxBomb;
    public AudioClip sfxCoin;
    public AudioClip sfxSwap;
    public AudioClip sfxTouched;
    public AudioClip sfxDrop;
    public AudioClip sfxReadyGo;
    public AudioClip sfxThrow;
    public AudioClip sfxPop;
    public AudioClip sfxMetalPop;
    public AudioClip sfxSpikePop;
    public AudioClip sfxSpikeHit;
    public AudioClip sfxArrow;
    public AudioClip sfxBounce;
    public AudioClip sfxBounceHit;
    public AudioClip sfxBubbleLand;
    public AudioClip sfxMorphChange;
    public AudioClip sfxTallyStar;
    public AudioClip sfxPopupApprear;

    // === mama 0,1 ====
    // === lantern 0,1,2 ====
    // === kits 0,1 ====
    // === effect 0,1,2,3,4,5 ====

    public AudioClip[] sfxMama;
    public AudioClip[] sfxLantern;
    public AudioClip[] sfxKits;
    public AudioClip[] sfxEffect;
    public AudioClip[] sfxCombo;
    public AudioClip[] sfxFirework;
    public AudioClip[] sfxBg;

    public AudioClip sfxVictory1;
    public AudioClip sfxVictory2;
    public AudioClip sfxVictory3;

    public AudioClip sfxFailed1;
    public AudioClip sfxFailed2;

    public AudioClip sfxBadBoonLaugh;
    public AudioClip sfxBadBoonHit;

    public AudioClip sfxDeathActive;
    public AudioClip sfxDeathHit;

    void Awake ()
    {
        // A later manager, for example one in a reloaded scene, does not replace the registered
        // one and is not kept across loads.
        if (instance == null) {
            instance = this;
            // Keeps this object, with both audio sources, alive when a new scene loads.
            DontDestroyOnLoad (this);
        }
    }

    public void PlayMusic() {
        // Plays whatever clip musicSource already holds; no method here assigns menuMusic or
        // gameMusic to it.
        if (isMusic) {
            musicSource.Play();
        }
    }

    public void PauseMusic() {
        // Not gated by isMusic, so it pauses even when music is switched off.
        musicSource.Pause ();
    }

    public static AudioClipManager GetInstance() {
        // Returns null until a manager has run Awake.
        return instance;
    }

    public void DeathActive()
    {
        if (isSound) {
            soundSource.PlayOneShot(sfxDeathActive);
        }
    }

    public void DeathHit()
    {
        if (isSound) {
            soundSource.PlayOneShot(sfxDeathHit);
        }
    }

    public void PopupApprear() {
        if (isSound) {
            soundSource.PlayOneShot(sfxPopupApprear);
        }
    }

    public void Win() {
        if (isSound) {
            // Only sfxVictory3 is played for a win.
            soundSource.PlayOneShot(sfxVictory3);
        }
    }

    public void BadBoonLaugh() {
        if (isSound) {
            soundSource.PlayOneShot(sfxBadBoonLaugh);
        }
    }

    public void BadBoonHit() {
        if (isSound) {
            soundSource.PlayOneShot(sfxBadBoonHit);
        }
    }

    public void MorphChange() {
        if (isSound) {
            soundSource.PlayOneShot(sfxMorphChange);
        }
    }

    public void Fail() {
        if (isSound) {
            // Only sfxFailed1 is played for a failure.
            soundSource.PlayOneShot(sfxFailed1);
        }
    }

    public void ReadyGo() {
        if (isSound) {
            soundSource.PlayOneShot(sfxReadyGo);
        }
    }

    public void Swap() {
        if (isSound) {
            soundSource.PlayOneShot(sfxSwap);
        }
    }

    public void TapButton() {
        if (isSound) {
            soundSource.PlayOneShot(sfxButtonTap);
        }
    }

    public void ReleaseButton() {
        if (isSound) {
            soundSource.PlayOneShot(sfxButtonRelease);
        }
    }

    public void Throw() {
        if (isSound) {
            soundSource.PlayOneShot(sfxThrow);
        }
    }

    public void Bounce() {
        if (isSound) {
            soundSource.PlayOneShot(sfxBounce);
        }
    }

    public void BounceHit() {
        if (isSound) {
            soundSource.PlayOneShot(sfxBounceHit);
        }
    }

    public void Pop() {
        if (isSound) {
            soundSource.PlayOneShot(sfxPop);
        }
    }

    public void MetaPop() {
        if (isSound) {
            soundSource.PlayOneShot(sfxMetalPop);
        }
    }

    public void SpikePop() {
        if (isSound) {
            soundSource.PlayOneShot(sfxSpikePop);
        }
    }

    public void SpikeHit() {
        if (isSound) {
            soundSource.PlayOneShot(sfxSpikeHit);
        }
    }

    public void Land() {
        if (isSound) {
            soundSource.PlayOneShot(sfxBubbleLand);
        }
    }

    public void TallyStar() {
        if (isSound) {
            soundSource.PlayOneShot(sfxTallyStar);
        }
    }



    public void LanternTap()
    {
        if(isSound){
            soundSource.PlayOneShot(sfxLantern[0]);
        }
    }

    public void LanternFill()
    {
        if(isSound){
            soundSource.PlayOneShot(sfxLantern[1]);
        }
    }

    public void LanternFull()
    {
        if(isSound){
            soundSource.PlayOneShot(sfxLantern[2]);
        }
    }

    public void MamaHappy()
    {
        if(isSound){
            soundSource.PlayOneShot(sfxMama[0]);
        }
    }

    public void MamaSad()
    {
        if(isSound){
            soundSource.PlayOneShot(sfxMama[1]);
        }
    }
    public void Cry()
    {
        if(isSound){
            soundSource.PlayOneShot(sfxKits[0]);
        }
    }

    public void UnLockEnd(){
        if(isSound){
            soundSource.PlayOneShot(sfxKits[1]);
        }
    }

    public void Vine()
    {
        if(isSound){
            soundSource.PlayOneShot(sfxEffect[0]);
        }
    }
    public void Fire()
    {
        if(isSound){
            soundSource.PlayOneShot(sfxEffect[1]);
        }
    }
    public void Sun()
    {
        if(isSound){
            soundSource.PlayOneShot(sfxEffect[2]);
        }
    }
    public void Water()
    {
        if(isSound){
            soundSource.PlayOneShot(sfxEffect[3]);
        }
    }

    public void Dragon1()
    {
        if(isSound){
            soundSource.PlayOneShot(sfxEffect[4]);
        }
    }

    public void Dragon2()
    {
        if(isSound){
            soundSource.PlayOneShot(sfxEffect[5]);
        }
    }

    /// <summary>
    /// Combo1 to Combo4 read sfxCombo slots 0 to 3 in order.
    /// </summary>
    public void Combo1()
    {
        if(isSound){
            soundSource.PlayOneShot(sfxCombo[0]);
        }
    }

    public void Combo2()
    {
        if(isSound){
            soundSource.PlayOneShot(sfxCombo[1]);
        }
    }

    public void Combo3()
    {
        if(isSound){
            soundSource.PlayOneShot(sfxCombo[2]);
        }
    }

    public void Combo4()
    {
        if(isSound){
            soundSource.PlayOneShot(sfxCombo[3]);
        }
    }

    public void Burst()
    {
        if(isSound){
            // Burst reads sfxFirework slot 0 and Shoot reads slot 1.
            soundSource.PlayOneShot(sfxFirework[0]);
        }
    }

    public void Shoot()
    {
        if(isSound){
            soundSource.PlayOneShot(sfxFirework[1]);
        }
    }
}
