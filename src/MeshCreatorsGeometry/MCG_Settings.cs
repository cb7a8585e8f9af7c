/*
 * Holds one shared float constant, 0.25, in an abstract class.
 */
using UnityEngine;


namespace MeshCreatorsGeometry{
public abstract class MCG_Settings{
        public const float SOME_CONSTANT = 0.25f;

}
}
