/*
 * Each time it is enabled, points the required DrawTargetObject's target at the transform of the
 * configured monster type.
 */
using UnityEngine;
using DynamicShadowProjector;

[RequireComponent(typeof(DrawTargetObject))]
public class SetShadowTargetMonster : MonoBehaviour {

    DrawTargetObject targetObject;

    [SerializeField]
    Monster.Type monsterType = Monster.Type.Slappy;

    void Awake()
    {
        targetObject = GetComponent<DynamicShadowProjector.DrawTargetObject>();
    }

    void OnEnable()
    {
        targetObject.target = Monster.GetMonster(monsterType).transform;
    }
}
