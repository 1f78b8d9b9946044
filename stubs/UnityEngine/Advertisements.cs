// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad service; only the result type the scripts read.
namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }
}
