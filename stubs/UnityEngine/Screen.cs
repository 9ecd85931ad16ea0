// Stand-in for Unity's Screen (UnityEngine): a fixed size the host may change.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }
}
