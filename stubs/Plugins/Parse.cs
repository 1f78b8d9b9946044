// Stand-in for the Parse SDK (the game's server is not rebuilt): the namespace the scripts import.
namespace Parse
{
    public class ParseObject
    {
    }
}
