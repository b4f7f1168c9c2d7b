// Stand-in for UnityEngine.U2D's SpriteShapeController (Unity engine): there is no spline data here, so refreshing and baking change nothing.
namespace UnityEngine.U2D
{
    public class SpriteShapeController : Behaviour
    {
        public void RefreshSpriteShape()
        {
        }

        public void BakeMesh()
        {
        }

        public void BakeCollider()
        {
        }
    }
}
