// Stand-in for the graphics driver's string module: the collage layouts it names. The values
// are the dwCollageLayout values (1 horizontal, 2 vertical) and are also tested as bits.
namespace igfxLHMLib
{
    public enum GfxCollageModes
    {
        GraphicsCollageModeHorizontal = 1,
        GraphicsCollageModeVertical = 2
    }
}
