// Imported by "using Music;" only; nothing from it is used.
namespace Music
{
}
