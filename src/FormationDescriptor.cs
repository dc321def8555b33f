/*
 * Lists the formation types that may fill this formation; disabled on wake.
 */
using UnityEngine;

public class FormationDescriptor : MonoBehaviour
{
    public FormationType[] AllowedTypes;

    public bool AttackInFormation;
    void Awake()
    {
        this.enabled = false;
    }
}
