/*
 * Stores line-segment glyphs for the digits 0-9 and the letters A-F, and looks them up by
 * character. Each coordinate array lists endpoints two at a time, and each pair is one stroke
 * inside a cell 0.5 wide and 0.7 tall. The cell's top edge is y = 0 and its bottom edge is y =
 * -0.7, so y falls going down the glyph. GetCharData turns a character into an index into the
 * per-instance table m_font, which holds a record for each supported character and null everywhere
 * else.
 */
using UnityEngine;

public class rmDigiFont
{

    private const float L = 0.0f;
    private const float R = 0.5f;
    private const float T = 0.0f;
    private const float B = -0.7f;
    private const float MH = 0.35f;
    private const float MW = 0.25f;

    /// <summary>
    /// Points of the cell at x = 0, 0.25 or 0.5 and y = 0, -0.175, -0.35 or -0.7. The Vector3
    /// arrays below take them with z set to 0.
    /// </summary>
    static Vector2 TL = new Vector2(0.0f, 0.0f);
    static Vector2 TR = new Vector2(0.5f, 0.0f);
    static Vector2 BL = new Vector2(0.0f, -0.7f);
    static Vector2 BR = new Vector2(0.5f, -0.7f);
    static Vector2 TM = new Vector2(0.25f, 0.0f);
    static Vector2 BM = new Vector2(0.25f, -0.7f);
    static Vector2 ML = new Vector2(0.0f, -0.35f);
    static Vector2 MR = new Vector2(0.5f, -0.35f);
    static Vector2 MM = new Vector2(0.25f, -0.35f);
    static Vector2 QL = new Vector2(0.0f, -0.175f);
    static Vector2 QM = new Vector2(0.25f, -0.175f);

    /// <summary>
    /// Segments are read two at a time. For example, m_coordsC is three strokes: the top edge, the
    /// bottom edge and the left edge.
    /// </summary>
    static Vector3[] m_coordsA = new Vector3[] {TL, TM,
                                            ML, MR,
                                            TL, BL,
                                            TM, MR,
                                            MR, BR};

    static Vector3[] m_coordsB = new Vector3[]{
                                            TL, TM,
                                            ML, MR,
                                            BL, BR,
                                            TL, BL,
                                            TM, MM,
                                            MR, BR};


    static Vector3[] m_coordsC = new Vector3[]{TL, TR,
                                            BL, BR,
                                            TL, BL};

    static Vector3[] m_coordsD = new Vector3[] {TL,TM,
                                            BL,BR,
                                            TL, BL,
                                            TM, BR};

    static Vector3[] m_coordsE = new Vector3[] {TL, TM,
                                            ML, MR,
                                            BL, BR,
                                            TL, BL};

    static Vector3[] m_coordsF = new Vector3[] {TL, TM,
                                            ML, MR,
                                            TL, BL};

    /// <summary>
    /// Written with the L/R/T/B constants instead of the named points; the pairs using 0 get the
    /// same y as T. The last pair runs from the top-left corner to the bottom-right corner, a
    /// diagonal across the glyph.
    /// </summary>
    static Vector3[] m_coords0 = new Vector3[] {new Vector3(L,T),new Vector3(R,T),
                                            new Vector3(L,T),new Vector3(L,B),
                                            new Vector3(L,B),new Vector3(R,B),
                                            new Vector3(R,B),new Vector3(R,0),
                                            new Vector3(L,0), new Vector3(R,B)};

    /// <summary>
    /// A vertical stroke down the middle column, plus a short base along the bottom edge from x =
    /// 0.1 to 0.4.
    /// </summary>
    static Vector3[] m_coords1 = new Vector3[] { new Vector3(0.25f, T), new Vector3(0.25f, B), new Vector3(0.1f, B), new Vector3(0.4f, B) };
    static Vector3[] m_coords2 = new Vector3[] { TM, TR, TR, MR, MR, ML, ML, BL, BL, BR };
    static Vector3[] m_coords3 = new Vector3[] { TM, TR, TR, BR, MR, ML, BL, BR};
    static Vector3[] m_coords4 = new Vector3[] { TM, BM, ML, MR, QL, ML };
    static Vector3[] m_coords5 = new Vector3[] { TL, TM, TL, ML, ML, MR, MR, BR, BR, BL };
    static Vector3[] m_coords6 = new Vector3[] { TL, TM, TL, BL, ML, MR, MR, BR, BR, BL };
    static Vector3[] m_coords7 = new Vector3[] { TM, TR, TR, MR, MR, BL };
    static Vector3[] m_coords8 = new Vector3[] { TL, TR, ML, MR, BL, BR, TL, BL, TR, BR };
    static Vector3[] m_coords9 = new Vector3[] { TL, TR, ML, MR, BL, BR, TL, ML, TR, BR };


    /// <summary>
    /// Maps a character to its stroke list by subtracting the space character's code, so '0' (48)
    /// gives index 16 and 'A' (65) gives 33. Characters below space, past the table's end, or with
    /// a null entry (punctuation, G-Z, lowercase) all give null, so callers must handle a null
    /// result.
    /// </summary>
    public Vector3[] GetCharData(char b)
    {
        int id = b - ' ';
        if (id < 0)
            return(null);

        if (id > m_font.Length - 1)
            return (null);

        rmDigiFontRec rec = m_font[id];

        if(rec != null)
        return (rec.m_lineData);

        return (null);
    }

    /// <summary>
    /// Indexed by character code minus 32. Sixteen nulls cover space through '/', the ten digits
    /// fill indices 16-25, seven nulls cover ':' through '@', and A-F take 33-38. Because this is
    /// an instance field, each rmDigiFont builds its own table, though the records share the static
    /// coordinate arrays.
    /// </summary>
    private rmDigiFontRec[] m_font =
    {
        null, null, null,null ,null ,null ,null ,null ,null ,null ,null,null,null,null,null ,null,
        new rmDigiFontRec('0', m_coords0),
        new rmDigiFontRec('1', m_coords1),
        new rmDigiFontRec('2', m_coords2),
        new rmDigiFontRec('3', m_coords3),
        new rmDigiFontRec('4', m_coords4),
        new rmDigiFontRec('5', m_coords5),
        new rmDigiFontRec('6', m_coords6),
        new rmDigiFontRec('7', m_coords7),
        new rmDigiFontRec('8', m_coords8),
        new rmDigiFontRec('9', m_coords9),
        null,null,null,null,null,null,null,
        new rmDigiFontRec('A', m_coordsA),
        new rmDigiFontRec('B', m_coordsB),
       new rmDigiFontRec('C', m_coordsC),
       new rmDigiFontRec('D', m_coordsD),
       new rmDigiFontRec('E', m_coordsE),
       new rmDigiFontRec('F', m_coordsF),
           null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null
    };


    /// <summary>
    /// Pairs a character with its stroke array. GetCharData hands back only m_lineData; m_char is
    /// stored alongside it.
    /// </summary>
    class rmDigiFontRec
    {
        public char m_char;
        public Vector3[] m_lineData;
        public rmDigiFontRec(char c, Vector3[] l) { m_char = c; m_lineData = l; }
    }
}
