/*
 * Lets callers check a pattern's enabled and active states and start or stop it.
 */
using UnityEngine;

public interface IBossPattern
{
    bool IsEnabled();
    bool IsActive();
    void Activate();
    void Stop();
}
