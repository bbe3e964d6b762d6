/*
 * An unlockable item exposes its lock state, unlock price and name.
 */
namespace SoM
{
    public interface ILockable
    {
        bool IsLocked { get; }
        bool CanUnlock { get; set; }
        bool Unlock();
        int UnlockPrice { get; }
        string Name { get; }
    }
}
