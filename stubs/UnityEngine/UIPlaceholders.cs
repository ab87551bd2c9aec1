// Placeholders, not a stand-in of their own: empty forms of the engine types that the UI stand-in's members name
// (a canvas's camera, a graphic's material and texture, an image's sprite, a mesh), so that the UI part builds on
// its own. The world and media parts of the stand-in write these types in full; this file goes when they come in.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }

    public class Material : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public static Texture2D whiteTexture { get; } = new Texture2D();
    }

    public class Sprite : Object
    {
    }

    public sealed class Mesh : Object
    {
    }
}
