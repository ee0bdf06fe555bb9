/*
 * Changes a cube of boxes to a new texture by turning its halves: boxes are temporarily parented
 * to two pivot objects that turn 180 degrees in opposite directions. StartRotation begins a
 * sequence that Update runs: halves split along z turn, the texture is applied, a short pause
 * follows, then halves split along x turn and the boxes are released. Hiding, shaking and
 * collecting are sent as triggers to each box's Animator.
 */
using UnityEngine;

public class RubiksRotator : MonoBehaviour
{
    public Transform[] boxes;
    public float rotationSpeed = 60f;
    public FriendBoxRenderer[] renderers;

    private bool doRotation;
    private Vector3 rotationAxis;
    private Transform rotationParent1;
    private Transform rotationParent2;
    private float rotation;
    private RotationPart rotPart;
    private Animator[] boxAnimators;

    //for skins
    int skinNum;
    /// <summary>
    /// Kept through the first turn and applied when it ends; null means the texture stays.
    /// </summary>
    private Texture2D targetTexture;

    /// <summary>
    /// Pause has no rotation of its own; it only lets time pass between the two turns.
    /// </summary>
    enum RotationPart
    {
        LeftnRight,
        Pause,
        TopnBottom,
    }

    void Awake()
    {
        CreateRotationParents();
        // Caches the first Animator found on or below each box, in box order, for the trigger
        // methods.
        boxAnimators = new Animator[boxes.Length];
        for (int i = 0; i < boxes.Length; i++)
            boxAnimators[i] = boxes[i].GetComponentInChildren<Animator>();
    }

    void Update()
    {
        // test
        if( Input.GetKeyDown( KeyCode.A ) )
            StartRotation(null, true);

        // rotate
        bool finish = false;
        if( doRotation )
        {
            // At 60 degrees per second each half turn takes 3 seconds, and any overshoot is
            // clamped to exactly 180 so the boxes land square.
            rotation += Time.deltaTime * rotationSpeed;
            if (rotation > 180)
            {
                rotation = 180;
                finish = true;
            }

            switch (rotPart)
            {
                case RotationPart.LeftnRight:
                    rotationParent1.localEulerAngles = new Vector3(rotation, 0, 0);
                    rotationParent2.localEulerAngles = new Vector3(-rotation, 0, 0);
                    break;

                case RotationPart.TopnBottom:
                    rotationParent1.localEulerAngles = new Vector3(0, 0, rotation);
                    rotationParent2.localEulerAngles = new Vector3(0, 0, -rotation);
                    break;
            }

            if (finish)
            {
                if (rotPart == RotationPart.TopnBottom)
                {
                    UnparentChildren();
                    // The texture is swapped between the two turns, while every box is back under
                    // this transform.
                    if (targetTexture)
                    {
                        foreach (FriendBoxRenderer rend in renderers)
                            rend.SetTexture(targetTexture);
                    }
                    rotPart = RotationPart.Pause;
                    // Starting the pause at 150 makes it last 30 degrees' worth of time, 0.5
                    // seconds at speed 60.
                    rotation = 150;
                }
                else if (rotPart == RotationPart.Pause)
                {
                    rotPart = RotationPart.LeftnRight;
                    rotation = 0;
                    FindChildren(rotPart);
                }
                else
                {
                    UnparentChildren();
                    doRotation = false;
                }
            }
        }
    }

    [ContextMenu("rotateLeft")]
    public void StartRotation(Texture2D tex, bool animated = true)
    {
        targetTexture = tex;
        rotPart = RotationPart.TopnBottom;
        UnparentChildren();
        FindChildren(rotPart);
        if (animated)
        {
            rotation = 0;
            doRotation = true;
        }
        else if (targetTexture)
        {
            foreach (FriendBoxRenderer rend in renderers)
                rend.SetTexture(targetTexture);
        }
    }

    void CreateRotationParents()
    {
        // Both pivots sit at this object's origin with identity rotation and unit scale, so boxes
        // keep their placement when attached.
        UnparentChildren();

        // delete existing parents
        if (rotationParent1)
            Object.Destroy(rotationParent1.gameObject);
        if (rotationParent2)
            Object.Destroy(rotationParent2.gameObject);

        // rotation parent 1
        GameObject go = new GameObject();
        rotationParent1 = go.transform;
        rotationParent1.parent = this.transform;
        rotationParent1.localPosition = Vector3.zero;
        rotationParent1.localRotation = Quaternion.identity;
        rotationParent1.localScale = Vector3.one;

        // rotation parenet 2
        go = new GameObject();
        rotationParent2 = go.transform;
        rotationParent2.parent = this.transform;
        rotationParent2.localPosition = Vector3.zero;
        rotationParent2.localRotation = Quaternion.identity;
        rotationParent2.localScale = Vector3.one;
    }

    /// <summary>
    /// Assigning Transform.parent keeps world placement, so released boxes keep their turned pose
    /// while each pivot resets to identity for the next turn.
    /// </summary>
    void UnparentChildren()
    {
        if (rotationParent1)
        {
            while (rotationParent1.childCount > 0)
                rotationParent1.GetChild(0).parent = this.transform;
            rotationParent1.localRotation = Quaternion.identity;
        }
        if (rotationParent2)
        {
            while (rotationParent2.childCount > 0)
                rotationParent2.GetChild(0).parent = this.transform;
            rotationParent2.localRotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// Splits boxes by the sign of their local position: negative x or z goes to pivot one, and the
    /// rest, including exactly 0, goes to pivot two. The pivots are rebuilt if they were destroyed.
    /// </summary>
    void FindChildren(RotationPart type)
    {
        if (!rotationParent1 || !rotationParent2)
            CreateRotationParents();

        switch (type)
        {
            case RotationPart.LeftnRight:
                foreach (Transform box in boxes)
                {
                    if (box.localPosition.x < 0)
                        box.parent = rotationParent1;
                    else
                        box.parent = rotationParent2;
                }
                break;

            case RotationPart.TopnBottom:
                foreach (Transform box in boxes)
                {
                    if (box.localPosition.z < 0)
                        box.parent = rotationParent1;
                    else
                        box.parent = rotationParent2;
                }
                break;
        }
    }

    public void StartHiding()
    {
        // Each trigger name must match a parameter in every box's Animator controller.
        foreach(Animator a in boxAnimators)
            a.SetTrigger("DieOut");
    }

    public void StartShaking()
    {
        foreach (Animator a in boxAnimators)
            a.SetTrigger("StartShaking");
    }

    public void Collect()
    {
        foreach (Animator a in boxAnimators)
            a.SetTrigger("Collect");
    }
}
