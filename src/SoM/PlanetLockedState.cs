/*
 * Four planet lock states in declared order; Locked is the zero default.
 */
namespace SoM
{
    public enum PlanetLockedState
    {
        Locked,
        Unlockable,
        UnlockablePopupShown,
        Open
    }

}
