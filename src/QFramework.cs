// Imported by "using QFramework;" only; nothing from it is used.
namespace QFramework
{
}
