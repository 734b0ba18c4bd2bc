// Stand-in for the Spine runtime's Spine.Unity namespace: QuickBuy3Props only names it in a using line.
namespace Spine.Unity
{
}
