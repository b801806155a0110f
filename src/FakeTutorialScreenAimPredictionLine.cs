/*
 * Draws a fake aim prediction line for the tutorial screen during the round intro: the line's
 * texture scrolls each frame and the line is redrawn from a fixed aim vector as a gravity
 * trajectory, and outside the intro it is cleared. The ball, glow and trail take the first player
 * colour.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class FakeTutorialScreenAimPredictionLine : MonoBehaviour {
    public LineRenderer lineRenderer;
    public int length = 100;
    public SpriteRenderer ball;
    public SpriteRenderer glow;
    public TrailRenderer trail;
    public Vector2 fakeAimVector;

    void Start() {
        var tempColor = Globals.instance.playerColours[0];
        ball.color = tempColor;
        glow.color = tempColor;
        trail.material.SetColor("_Color", tempColor);
    }

    void Update() {
        if (GameController.instance.state == GameController.State.RoundIntro) {
            lineRenderer.material.mainTextureOffset = new Vector2(lineRenderer.material.mainTextureOffset.x - 0.05f, 0f);
            SetAngle(fakeAimVector);
        } else {
            lineRenderer.positionCount = 0;
        }
    }

    public void SetAngle(Vector2 vector) {
        // Aim vectors shorter than 0.2 draw nothing.
        if (vector.magnitude < 0.2f) {
            lineRenderer.positionCount = 0;
            return;
        }
        CalculateTrajectory(transform.position, vector, Physics2D.gravity);
    }

    private void CalculateTrajectory(Vector2 initialPosition, Vector2 initialVelocity, Vector2 gravity) {
        int numSteps = length;
        float timeDelta = Time.fixedDeltaTime;

        lineRenderer.positionCount = numSteps;

        Vector2 position = initialPosition;
        Vector2 velocity = initialVelocity;

        for (int i = 0; i < numSteps; i++) {
            lineRenderer.SetPosition(i, position);
            // Constant-acceleration step per fixed timestep; with the default 100 points and a
            // 0.02 s fixed timestep the line covers 2 s of flight.
            position += velocity * timeDelta + 0.5f * gravity * timeDelta * timeDelta;
            velocity += gravity * timeDelta;
        }
    }
}
