// Imported by "using GConst;" only; nothing from it is used.
namespace GConst
{
}
