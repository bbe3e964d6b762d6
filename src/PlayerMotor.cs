using UnityEngine;

public class PlayerMotor : MonoBehaviour
{
    private Vector2 inputMoveDirection = new Vector2(0, 0);


    private void UpdateInputMoveDirection()
    {
        Vector2 _inputMoveDir = VCtrlsManager.OneStick.GetVector();
        // The stick's vertical axis stays on y, which the 2D input direction keeps.
        Vector3 directionVector = new Vector3(_inputMoveDir.x, _inputMoveDir.y, 0);

        // A zero vector is skipped, since dividing by its length would give NaN.
        if (directionVector != Vector3.zero)
        {
            // Get the length of the directon vector and then normalize it
            // Dividing by the length is cheaper than normalizing when we already have the length anyway
            float directionLength = directionVector.magnitude;
            // Example: half deflection (0.5) gives a final length of 0.25; full deflection stays
            // 1.
            directionVector = directionVector / directionLength;

            // Make sure the length is no bigger than 1
            directionLength = Mathf.Min(1, directionLength);

            // Make the input vector more sensitive towards the extremes and less sensitive in the middle
            // This makes it easier to control slow speeds when using analog sticks
            directionLength = directionLength * directionLength;

            // Multiply the normalized direction vector by the modified length
            directionVector = directionVector * directionLength;
        }

        this.inputMoveDirection = directionVector;
    }

    private void OnGUI()
    {
        // Debug readout of the processed input, drawn every GUI pass.
        GUI.Label(new Rect(50,50, 300, 80), "INP: " + inputMoveDirection);
    }
}
