/*
 * Lists the sound cues passed to SoundManager.PlaySound, such as round start and win.
 */
namespace Swapswatch.Main.Sound
{
    public enum SoundEvent
    {
        Background,
        PickupCuddlefish,
        HitByProjectile,
        HitByMonster,
        Shoot,
        Start,
        Win
    }
}
