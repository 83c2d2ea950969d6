using UnityEngine;

public class CameraFacingObject : MonoBehaviour 
{
    public bool m_DisableVerticalBillboarding;

    private static Vector3 UP_AXIS = new Vector3(0, 1, 0);

	/// <summary>
	/// Each frame turns the object so its forward axis points at the main camera. Nothing happens
	/// when no camera is tagged main.
	/// </summary>
	void Update()
	{
        Camera mainCam = Camera.main;
        if (mainCam)
        {
            Transform camTransform = mainCam.transform;
            Vector3 camPos = camTransform.position;

            Vector3 dir = camPos - this.transform.position;
            // Zeroing y keeps the object upright, so it turns only around the vertical axis.
            if (m_DisableVerticalBillboarding)
            {
                dir.y = 0;
            }
            dir.Normalize();

            Vector3 right = Vector3.Cross(dir, UP_AXIS);
            // For dir (0,0,1) this gives right (-1,0,0) and up (0,-1,0), which is why up is
            // negated below.
            Vector3 up = Vector3.Cross(dir, right);

            Quaternion lookRot = Quaternion.identity;
            lookRot.SetLookRotation(dir, -up);
            this.transform.rotation = lookRot;
        }
    }
}
