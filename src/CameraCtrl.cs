/*
 * Eases the camera toward its target after each frame's movement, then clamps it so the
 * orthographic view stays inside the level. SetTarget must run first, because it snaps the camera
 * onto the target and computes the half-extents that the clamp uses.
 */
using UnityEngine;


public class CameraCtrl : MonoBehaviour
{
    public float speed = 10.0f;
    public Transform target;
    float halfWidth;
    float halfHeight;

    private void LateUpdate()
    {
        if (target == null)
        {
            return;
        }
        Vector3 targetPos = target.position;
        targetPos.z = transform.position.z;

        transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * speed);

        // Cells are centred on integer coordinates, so the level spans -0.5 to WIDTH-0.5. For
        // example, halfWidth 8 and width 40 clamp x to 7.5..31.5.
        float x = Mathf.Clamp(transform.position.x, halfWidth - 0.5f, LevelGenerator.LEVEL_WIDTH - halfWidth - 0.5f);
        float y = Mathf.Clamp(transform.position.y, halfHeight - 0.5f, LevelGenerator.LEVEL_HEIGHT - halfHeight - 0.5f);
        transform.position = new Vector3(x, y, transform.position.z);
    }
    public void SetTarget(Transform target)
    {
        this.target = target;
        Vector3 targetPos = target.position;
        targetPos.z = transform.position.z;
        transform.position = targetPos;

        halfHeight = Camera.main.orthographicSize;
        // Half-width follows the screen aspect ratio; size 5 on a 1920x1080 screen gives about
        // 8.9.
        halfWidth = halfHeight * Screen.width / Screen.height;
    }
}
