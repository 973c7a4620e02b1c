/*
 * Copies another transform's local Euler angles onto this object's each frame, masked per axis,
 * after finding the source by name when no transform is set.
 */
using System;
using UnityEngine;


public class SyncRotation : MonoBehaviour
{
    public string getRotationFromName = String.Empty;
    public Transform getRotationFromTransform;
    public Vector3 syncAxis = new Vector3(1,1,1);
    public bool syncToRoom = false;

    void Update()
    {
        if(getRotationFromTransform == null)
        {
            // GameObject.Find runs every frame until a match is found.
            GameObject gameObject = GameObject.Find(getRotationFromName);
            if(gameObject != null)
            {
                getRotationFromTransform = gameObject.transform;
            }
            
        }
        else
        {
            if (syncToRoom)
            {
                Debug.LogError("TODO make rotation paused");
            }
            else
            {
                // A syncAxis of (1,0,1), for example, keeps x and z and zeroes y.
                this.transform.localEulerAngles = Vector3.Scale(getRotationFromTransform.localEulerAngles, syncAxis);
            }
            

        }
    }
}
