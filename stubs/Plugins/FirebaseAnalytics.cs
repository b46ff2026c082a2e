// Stand-in for Firebase.Analytics (Google Firebase SDK): the parameter names the game uses.
namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static string ParameterContent { get { return "content"; } }
        public static string ParameterItemId { get { return "item_id"; } }
    }
}
