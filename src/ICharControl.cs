/*
 * Control surface for a character: position, velocity and animator access plus movement, forces,
 * knock-back, abilities, shadow and shutdown calls.
 */
using UnityEngine;

public interface ICharControl
{
    Vector3 Position { get; set; }
    Vector3 Velocity { get; set; }

    Animator Animator { get; }

    /// <summary>
    /// Called without an argument, Enable, EnablePowerUpEffect, ActivateAbility and ActivateShadow
    /// all pass true.
    /// </summary>
    void Enable(bool enable = true);
    void EnablePowerUpEffect(bool enable = true);
    void Move(Vector2 direction);
    void ActivateAbility(bool activate = true);
    void KnockBack(Vector2 direction);
    /// <summary>
    /// Unlike the other optional flags, limitSpeed defaults to false.
    /// </summary>
    void AddExternalForce(Vector2 force, bool limitSpeed = false);
    void ActivateShadow(bool activate = true);
    void PreDisable();
    void Die();
    void SetParent(Transform parent);
    void Freeze();
}
