// Named by the scripts' "using _Constants;"; it holds nothing.
namespace _Constants
{
}
