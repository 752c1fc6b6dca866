// Stand-in for the Unity editor's namespace, which SocialShare names in a using and does not call.
namespace UnityEditor
{
}
