/*
 * Renders rounded-rectangle panels, tabs and bars into new 32-bit ARGB bitmaps with GDI+, builds
 * color-transformation matrices, and turns a bitmap into a Windows cursor. Each Draw method takes
 * its own settings struct by value and follows the same sequence. It shrinks the drawing area by
 * the margins, fills the whole bitmap with BackGroundColor, and builds a GraphicsPath from
 * quarter-ellipse corner arcs. It then fills that path with solid or gradient brushes, strokes an
 * optional border, and finally draws optional text. No state is shared between calls; every method
 * creates and releases its own Graphics, brushes and paths and returns a Bitmap that the caller
 * owns. CreateCursor alone uses the native CreateIconIndirect and DeleteObject imports declared at
 * the top.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace pellaVo
{
    // Manejo de Graficos, cursores, etc
    public static class gsGraphicUtils
    {
        //crea un icono a partir de una imagen.
        [DllImport("user32.dll", EntryPoint = "CreateIconIndirect")]
        private static extern IntPtr CreateIconIndirect(IntPtr iconInfo);
        /// <summary>
        /// Releases a GDI handle; CreateCursor uses it to free the two HBITMAPs that
        /// Bitmap.GetHbitmap creates, once CreateIconIndirect has built the cursor from them.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        private static extern bool DeleteObject(IntPtr hObject);
        /// <summary>
        /// Record whose address CreateCursor passes to CreateIconIndirect; the native call reads
        /// the fields in declaration order as cursor flag, hotspot coordinates, mask bitmap and
        /// color bitmap, so they must not be reordered.
        /// </summary>
        private struct IconInfo
        {
            /// <summary>
            /// False asks CreateIconIndirect for a cursor instead of an icon, which is the only
            /// value CreateCursor sets.
            /// </summary>
            public bool fIcon;
            /// <summary>
            /// Hotspot coordinates in pixels from the bitmap's top-left corner; CreateCursor places
            /// the hotspot at the image center.
            /// </summary>
            public int xHotspot;
            public int yHotspot;
            /// <summary>
            /// Both handles come from GetHbitmap, and CreateCursor deletes them right after the
            /// native call.
            /// </summary>
            public IntPtr hbmMask;
            public IntPtr hbmColor;
        }

        /// <summary>
        /// Settings for DrawRoundedEditorBarGradient: an outer rounded panel and an inset inner
        /// panel, each with its own gradient colors, border and alpha values, plus a caption text
        /// area on the left.
        /// </summary>
        public struct RoundedEditorBarGradientSettings
        {
            /// <summary>
            /// Painted over the entire bitmap before the shape, so every pixel outside the rounded
            /// outline keeps this color; its alpha controls how opaque those pixels are.
            /// </summary>
            public Color BackGroundColor;
            public Color BackColorFrom;
            public Color BackColorTo;
            public Color BorderColor;
            public int BorderSize;
            public int Width;
            public int Height;
            /// <summary>
            /// Each corner arc is drawn inside a box of CornerSizeX by CornerSizeY pixels, so the
            /// visible radius is half of each value.
            /// </summary>
            public int CornerSizeX;
            public int CornerSizeY;
            /// <summary>
            /// Margins are subtracted on both sides: Width 100 with MarginX 5 gives a 90-pixel
            /// shape starting at x = 5. This method also uses them again to inset the inner panel
            /// and the caption text.
            /// </summary>
            public int MarginX;
            public int MarginY;
            /// <summary>
            /// Gradient direction in degrees, passed unchanged to LinearGradientBrush; the gradient
            /// spans the whole bitmap rather than only the shape.
            /// </summary>
            public float Angle;
            public string Text;
            public Font TextFont;
            public Color TextColor;
            /// <summary>
            /// -1 together with non-empty Text makes the caption width equal to the measured text
            /// width plus 16; any other value is used as given.
            /// </summary>
            public int CaptionWidth;
            public int CaptionHeight;
            /// <summary>
            /// The Int_ fields style only the inner panel that is drawn after the outer one.
            /// </summary>
            public Color Int_BackColorFrom;
            public Color Int_BackColorTo;
            public Color Int_BorderColor;
            public int Int_BorderSize;
            /// <summary>
            /// The _Alfa fields are alpha values combined with their colors through Color.FromArgb,
            /// so they must lie in 0..255 or the call throws ArgumentException.
            /// </summary>
            public int BackColorFrom_Alfa;
            public int BackColorTo_Alfa;
            public int Border_Alfa;
            public int Int_BackColorFrom_Alfa;
            public int Int_BackColorTo_Alfa;
            public int Int_Border_Alfa;
        }

        /// <summary>
        /// Settings shared by DrawRoundedEditorTabGradient and DrawRoundedEditorBloqGradient;
        /// fields have the same meaning as in the bar settings, without the inner-panel group.
        /// </summary>
        public struct RoundedEditorRegionGradientSettings
        {
            public Color BackGroundColor;
            public Color BackColorFrom;
            public Color BackColorTo;
            public Color BorderColor;
            public int BorderSize;
            public int Width;
            public int Height;
            public int CornerSizeX;
            public int CornerSizeY;
            public int MarginX;
            public int MarginY;
            public float Angle;
            public string Text;
            public Font TextFont;
            public Color TextColor;
            /// <summary>
            /// Same rule as in the bar settings: -1 with non-empty Text means measure the text;
            /// otherwise the value is the caption width in pixels.
            /// </summary>
            public int CaptionWidth;
            public int CaptionHeight;
            public int BackColorFrom_Alfa;
            public int BackColorTo_Alfa;
            public int Border_Alfa;
        }

        /// <summary>
        /// Settings for DrawRoundedRectangleBicolorGradient: a solid header, a vertical gradient
        /// body and a solid footer inside one rounded outline.
        /// </summary>
        public struct RoundedRectangleBicolorGradientSettings
        {
            public Color BackGroundColor;
            public Color BackColorHeader;
            public Color BackColorFooter;
            public Color BorderColor;
            public int BorderSize;
            public int Width;
            public int Height;
            /// <summary>
            /// Header and footer heights are in pixels from the top and bottom of the
            /// margin-reduced area; the body gradient fills the space left between them.
            /// </summary>
            public int HeaderHeight;
            public int FooterHeight;
            public int CornerSizeX;
            public int CornerSizeY;
            public int MarginX;
            public int MarginY;
            /// <summary>
            /// BackgroundTransparency is the alpha applied to the header, body and footer colors,
            /// and BorderTransparency is the alpha of the border pen; both must be 0..255.
            /// </summary>
            public int BackgroundTransparency;
            public int BorderTransparency;
        }

        /// <summary>
        /// Settings for DrawRoundedRectangleBicolor: the part above HeaderHeight in one color, the
        /// rest in another, and text centered inside the header.
        /// </summary>
        public struct RoundedRectangleBicolorSettings
        {
            public Color BackGroundColor;
            public Color BackColorHeader;
            public Color BackColorBody;
            public Color ForeColor;
            public string Text;
            public Font TextFont;
            public Color TextColor;
            public Color BorderColor;
            public int BorderSize;
            public int Width;
            public int Height;
            public int HeaderHeight;
            public int CornerSizeX;
            public int CornerSizeY;
            public int MarginX;
            public int MarginY;
        }

        public struct RoundedRectangleGradientSettings
        {
            public Color BackGroundColor;
            public Color BackColorFrom;
            public Color BackColorTo;
            /// <summary>
            /// Alpha (0..255) given to both gradient end colors; it does not affect the text or the
            /// border.
            /// </summary>
            public int BackGroundTransparency;
            public Color ForeColor;
            public string Text;
            public Font TextFont;
            public Color TextColor;
            public Color BorderColor;
            public int BorderSize;
            public int Width;
            public int Height;
            public bool ApplyGlass;
            public bool ApplyInternalFill;
            public int CornerSizeX;
            public int CornerSizeY;
            public int MarginX;
            public int MarginY;
            public float Angle;
        }

        /// <summary>
        /// Settings for DrawRoundedRectangleLBicolorGradient; these are the bicolor-gradient fields
        /// plus the two indents that cut the shape into an L.
        /// </summary>
        public struct RoundedRectangleLBicolorGradientSettings
        {
            public Color BackGroundColor;
            public Color BackColorHeader;
            public Color BackColorFooter;
            public Color BorderColor;
            public int BorderSize;
            public int Width;
            public int Height;
            public int HeaderHeight;
            public int FooterHeight;
            public int CornerSizeX;
            public int CornerSizeY;
            public int MarginX;
            public int MarginY;
            /// <summary>
            /// IndentX is the offset from the left margin at which the lower arm begins; IndentY is
            /// how far below the top the left part of the shape ends.
            /// </summary>
            public int IndentX;
            public int IndentY;
            public int BackgroundTransparency;
            public int BorderTransparency;
        }


        /// <summary>
        /// Draws one rounded rectangle filled with a two-color linear gradient, an optional border,
        /// and optional text centered between the corners.
        /// </summary>
        public static Bitmap DrawRoundedRectangleGradient(RoundedRectangleGradientSettings ImageSetting)
        {
            Size CornerSize = new Size(ImageSetting.CornerSizeX, ImageSetting.CornerSizeY);
            int x = 0; // Start Corner X position
            int y = 0; //Start Corner Y position
            int Height = ImageSetting.Height; //Height
            int Width = ImageSetting.Width; //Width

            x = x + ImageSetting.MarginX;
            y = y + ImageSetting.MarginY;

            // Margins shrink the shape on both sides, but the bitmap keeps the full Width and
            // Height, so the margin strip shows only the background fill.
            Height = Height - (ImageSetting.MarginY * 2);
            Width = Width - (ImageSetting.MarginX * 2);

            // Left edge of the right-hand and bottom corner boxes. Example: Width 100, Height 50,
            // margins 5, corners 10 give Width 90 and Height 40, m_x1 = 90+5-10-1 = 84 and m_y1 =
            // 34, so the right corner box ends at pixel 94, the last column of the shape.
            int m_x1 = Convert.ToInt32(Width + x - CornerSize.Width) - 1;
            int m_y1 = Convert.ToInt32(Height + y - CornerSize.Height) - 1;

            // Each corner is a 90-degree sweep; four of them make a closed rounded outline.
            float Ang = 90;

            Bitmap img = null;

            try
            {
                img = new Bitmap(ImageSetting.Width, ImageSetting.Height, PixelFormat.Format32bppArgb);

                Graphics M = Graphics.FromImage(img);
                // The background is filled with smoothing off; smoothing is raised to HighQuality
                // only for the rounded shape drawn afterwards.
                M.SmoothingMode = SmoothingMode.None;

                // formato transparente
                Rectangle rect = new Rectangle(0, 0, ImageSetting.Width, ImageSetting.Height);
                SolidBrush brush = new SolidBrush(ImageSetting.BackGroundColor);
                M.FillRectangle(brush, rect);
                brush.Dispose();
                // Fin de formato transparente

                M.SmoothingMode = SmoothingMode.HighQuality;

                // Bounding boxes for the four corner arcs, at the shape's corners as set by the
                // margin offset and the m_x1/m_y1 limits.
                Rectangle TopLeft = new Rectangle(x, y, CornerSize.Width, CornerSize.Height);
                Rectangle TopRight = new Rectangle(m_x1, y, CornerSize.Width, CornerSize.Height);
                Rectangle BottomLeft = new Rectangle(x, m_y1, CornerSize.Width, CornerSize.Height);
                Rectangle BottomRight = new Rectangle(m_x1, m_y1, CornerSize.Width, CornerSize.Height);

                // The text box lies between the corner boxes. Because x equals MarginX, its width
                // reduces to Width - 2*CornerSize.Width; with the numbers above it is 90-20 = 70
                // wide and 40-20 = 20 high, starting at (15, 15).
                Rectangle TextRect = new Rectangle(x + CornerSize.Width, y + CornerSize.Height,
                                                   Width - x - (CornerSize.Width * 2) + ImageSetting.MarginX,
                                                   Height - y - (CornerSize.Height * 2) + ImageSetting.MarginY);

                GraphicsPath GP = new GraphicsPath();

                // GDI+ measures angles clockwise from the positive x axis with y pointing down.
                // The arcs go left-to-top, top-to-right, right-to-bottom and bottom-to-left, and
                // the path adds a straight line between consecutive arcs, which forms the straight
                // sides.
                GP.AddArc(TopLeft, 180, Ang);
                GP.AddArc(TopRight, 270, Ang);
                GP.AddArc(BottomRight, 360, Ang);
                GP.AddArc(BottomLeft, 90, Ang);

                // The gradient is laid over the full bitmap rectangle, so the part visible inside
                // the shape depends on Angle and on how large the margins are.
                LinearGradientBrush linearGradientBrush = new LinearGradientBrush(rect, Color.FromArgb(ImageSetting.BackGroundTransparency, ImageSetting.BackColorFrom), Color.FromArgb(ImageSetting.BackGroundTransparency, ImageSetting.BackColorTo), ImageSetting.Angle);
                // Closing the figure adds the left side, from the end of the bottom-left arc back
                // to the start of the top-left arc.
                GP.CloseAllFigures();
                M.FillPath(linearGradientBrush, GP);
                linearGradientBrush.Dispose();

                // Dibujamos el borde alrededor del recuadro.
                if (ImageSetting.BorderSize > 0)
                {
                    // The border is stroked after the fill and the pen is centered on the outline,
                    // so half its width covers the edge of the fill. A BorderSize of zero or less
                    // skips the border.
                    Pen penBorder = new Pen(ImageSetting.BorderColor, ImageSetting.BorderSize);
                    M.DrawPath(penBorder, GP);
                    penBorder.Dispose();
                }

                // Print the text.
                if ((ImageSetting.Text != null) && (ImageSetting.Text.Length > 0))
                {
                    // Text is drawn only when it is non-empty, and in that case TextFont must be
                    // set, because DrawString rejects a null font.
                    SolidBrush sbrush = new SolidBrush(ImageSetting.TextColor);

                    StringFormat sf = new StringFormat();
                    sf.Alignment = StringAlignment.Center;
                    // Text longer than the box is cut with an ellipsis instead of overflowing the
                    // rounded edge.
                    sf.Trimming = StringTrimming.EllipsisCharacter;
                    sf.LineAlignment = StringAlignment.Center;


                    // Antialiased text blends with the gradient beneath it rather than snapping to
                    // pixels.
                    M.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                    M.DrawString(ImageSetting.Text, ImageSetting.TextFont, sbrush, TextRect, sf);
                    sbrush.Dispose();
                    sf.Dispose();
                }

                GP.Dispose();
                M.Dispose();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // The caller owns the returned bitmap and must dispose it.
            return img;
        }


        // Dibuja un Rectangulo Redondeado de dos Colores, con el resto Transparente
        // ImageSetting - elemento general con todos los datos para construir la imagen
        public static Bitmap DrawRoundedRectangleBicolor(RoundedRectangleBicolorSettings ImageSetting)
        {
            // Same margin and corner arithmetic as DrawRoundedRectangleGradient, so m_x1 and m_y1
            // again mark the last corner box inside the shape.
            Size CornerSize = new Size(ImageSetting.CornerSizeX, ImageSetting.CornerSizeY);
            int x = 0;					 // Start Corner X position
            int y = 0;					//Start Corner Y position
            int Height = ImageSetting.Height;	//Height
            int Width = ImageSetting.Width;		//Width

            x = x + ImageSetting.MarginX;
            y = y + ImageSetting.MarginY;

            Height = Height - (ImageSetting.MarginY * 2);
            Width = Width - (ImageSetting.MarginX * 2);

            int m_x1 = Convert.ToInt32(Width + x - CornerSize.Width) - 1;
            int m_y1 = Convert.ToInt32(Height + y - CornerSize.Height) - 1;

            float Ang = 90;

            Bitmap img = null;

            try
            {
                img = new Bitmap(ImageSetting.Width, ImageSetting.Height, PixelFormat.Format32bppArgb);

                Graphics M = Graphics.FromImage(img);
                M.SmoothingMode = SmoothingMode.None;

                // formato transparente
                Rectangle rect = new Rectangle(0, 0, ImageSetting.Width, ImageSetting.Height);
                SolidBrush brush = new SolidBrush(ImageSetting.BackGroundColor);

                M.FillRectangle(brush, rect);
                brush.Dispose();
                // Fin de formato transparente

                M.SmoothingMode = SmoothingMode.HighQuality;

                Rectangle TopLeft = new Rectangle(x, y, CornerSize.Width, CornerSize.Height);
                Rectangle TopRight = new Rectangle(m_x1, y, CornerSize.Width, CornerSize.Height);
                Rectangle BottomLeft = new Rectangle(x, m_y1, CornerSize.Width, CornerSize.Height);
                Rectangle BottomRight = new Rectangle(m_x1, m_y1, CornerSize.Width, CornerSize.Height);

                // The header text box spans between the two top corner boxes horizontally and
                // covers HeaderHeight pixels from the top of the shape.
                Rectangle HeaderRect = new Rectangle(x + CornerSize.Width, y,
                                                   Width - x - (CornerSize.Width * 2) + ImageSetting.MarginX,
                                                   ImageSetting.HeaderHeight);
                // dibujamos muy cuadradito...
                M.SmoothingMode = SmoothingMode.None;

                // Header figure: a zero-length line at the left edge, at y+HeaderHeight, starts
                // the figure there; the two top arcs follow, and another zero-length line at the
                // right edge ends it at the same height.
                GraphicsPath GP = new GraphicsPath();

                // relleno del panel superior
                GP.AddLine(new Point(x, (y + ImageSetting.HeaderHeight)), new Point(x, (y + ImageSetting.HeaderHeight)));
                GP.AddArc(TopLeft, 180, Ang);
                GP.AddArc(TopRight, 270, Ang);
                // Width + x - 1 is the last column of the shape, which matches the right edge
                // reached by the TopRight arc box.
                GP.AddLine(new Point(Width + x - 1, (y + ImageSetting.HeaderHeight)), new Point(Width + x - 1, (y + ImageSetting.HeaderHeight)));
                SolidBrush brHeader = new SolidBrush(ImageSetting.BackColorHeader);
                // Closing the figure draws the straight line back along y+HeaderHeight, which
                // gives the header its flat lower edge.
                GP.CloseAllFigures();
                M.FillPath(brHeader, GP);
                brHeader.Dispose();
                // Each fill uses its own path, so the old path is disposed before GP is replaced.
                GP.Dispose();

                // relleno del panel inferior
                GP = new GraphicsPath();
                // Body figure: it starts at the right edge at header height, goes around the two
                // bottom arcs, and closes back along the same line. Its top edge is therefore the
                // header's lower edge.
                GP.AddLine(new Point(Width + x - 1, (y + ImageSetting.HeaderHeight)), new Point(Width + x - 1, (y + ImageSetting.HeaderHeight)));
                GP.AddArc(BottomRight, 360, Ang);
                GP.AddArc(BottomLeft, 90, Ang);
                GP.AddLine(new Point(x, (y + ImageSetting.HeaderHeight)), new Point(x, (y + ImageSetting.HeaderHeight)));
                SolidBrush brBody = new SolidBrush(ImageSetting.BackColorBody);
                // Header and body are filled with smoothing off, so their shared edge gets no
                // blended pixels from either fill.
                GP.CloseAllFigures();
                M.FillPath(brBody, GP);
                brBody.Dispose();
                GP.Dispose();

                // Dibuja el borde
                M.SmoothingMode = SmoothingMode.HighQuality;
                // The complete four-arc outline is rebuilt for the border so that the stroke
                // follows the outer shape rather than the two fill figures.
                GP = new GraphicsPath();
                GP.AddArc(TopLeft, 180, Ang);
                GP.AddArc(TopRight, 270, Ang);
                GP.AddArc(BottomRight, 360, Ang);
                GP.AddArc(BottomLeft, 90, Ang);
                GP.CloseAllFigures();

                if (ImageSetting.BorderSize > 0)
                {
                    // Only the border stroke is antialiased; the earlier fills keep their hard
                    // edges.
                    M.SmoothingMode = SmoothingMode.AntiAlias;
                    Pen penBorder = new Pen(ImageSetting.BorderColor, ImageSetting.BorderSize);
                    M.DrawPath(penBorder, GP);
                    penBorder.Dispose();
                }

                // Print the text.
                if ((ImageSetting.Text != null) && (ImageSetting.Text.Length > 0))
                {
                    SolidBrush sbrush = new SolidBrush(ImageSetting.TextColor);

                    StringFormat sf = new StringFormat();
                    sf.Alignment = StringAlignment.Center;
                    sf.Trimming = StringTrimming.EllipsisCharacter;
                    sf.LineAlignment = StringAlignment.Center;

                    M.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                    // The text is centered inside the header rectangle, not inside the whole
                    // shape.
                    M.DrawString(ImageSetting.Text, ImageSetting.TextFont, sbrush, HeaderRect, sf);
                    sbrush.Dispose();
                    sf.Dispose();
                }

                GP.Dispose();
                M.Dispose();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return img;
        }


        // Dibuja un Rectangulo Redondeado de dos Colores, con degradado en el resto y con el resto Transparente
        // ImageSetting - elemento general con todos los datos para construir la imagen
        public static Bitmap DrawRoundedRectangleBicolorGradient(RoundedRectangleBicolorGradientSettings ImageSetting)
        {
            // Same margin and corner arithmetic as the other rounded-rectangle methods.
            Size CornerSize = new Size(ImageSetting.CornerSizeX, ImageSetting.CornerSizeY);
            int x = 0;					 // Start Corner X position
            int y = 0;					//Start Corner Y position
            int Height = ImageSetting.Height;	//Height
            int Width = ImageSetting.Width;		//Width

            x = x + ImageSetting.MarginX;
            y = y + ImageSetting.MarginY;

            Height = Height - (ImageSetting.MarginY * 2);
            Width = Width - (ImageSetting.MarginX * 2);

            int m_x1 = Convert.ToInt32(Width + x - CornerSize.Width) - 1;
            int m_y1 = Convert.ToInt32(Height + y - CornerSize.Height) - 1;

            float Ang = 90;

            Bitmap img = null;

            try
            {
                img = new Bitmap(ImageSetting.Width, ImageSetting.Height, PixelFormat.Format32bppArgb);

                Graphics M = Graphics.FromImage(img);
                // Smoothing stays off for the background and for all three fills; only the border
                // switches to antialiasing.
                M.SmoothingMode = SmoothingMode.None;

                Rectangle rect = new Rectangle(0, 0, ImageSetting.Width, ImageSetting.Height);
                SolidBrush brush = new SolidBrush(ImageSetting.BackGroundColor);

                M.FillRectangle(brush, rect);
                brush.Dispose();

                M.SmoothingMode = SmoothingMode.None;

                Rectangle TopLeft = new Rectangle(x, y, CornerSize.Width, CornerSize.Height);
                Rectangle TopRight = new Rectangle(m_x1, y, CornerSize.Width, CornerSize.Height);
                Rectangle BottomLeft = new Rectangle(x, m_y1, CornerSize.Width, CornerSize.Height);
                Rectangle BottomRight = new Rectangle(m_x1, m_y1, CornerSize.Width, CornerSize.Height);

                // dibujamos muy cuadradito...
                GraphicsPath GP = new GraphicsPath();

                // relleno del panel superior
                GP.AddLine(new Point(x, (y + ImageSetting.HeaderHeight)), new Point(x, (y + ImageSetting.HeaderHeight)));
                // Header figure built as in DrawRoundedRectangleBicolor: zero-length start line,
                // two top arcs, zero-length end line, then closed along y+HeaderHeight.
                GP.AddArc(TopLeft, 180, Ang);
                GP.AddArc(TopRight, 270, Ang);
                GP.AddLine(new Point(Width + x - 1, (y + ImageSetting.HeaderHeight)), new Point(Width + x - 1, (y + ImageSetting.HeaderHeight)));
                // The header uses BackgroundTransparency as its alpha, so a low value lets the
                // background fill show through.
                SolidBrush brHeader = new SolidBrush(Color.FromArgb(ImageSetting.BackgroundTransparency, ImageSetting.BackColorHeader));
                GP.CloseAllFigures();
                M.FillPath(brHeader, GP);
                brHeader.Dispose();
                GP.Dispose();

                // degradado del body
                LinearGradientBrush degraBrush = new LinearGradientBrush(new Rectangle(x, y + ImageSetting.HeaderHeight, Width, Height - ImageSetting.HeaderHeight - ImageSetting.FooterHeight),
                                                                 Color.FromArgb(ImageSetting.BackgroundTransparency, ImageSetting.BackColorHeader),
                                                                 Color.FromArgb(ImageSetting.BackgroundTransparency, ImageSetting.BackColorFooter),
                                                                 LinearGradientMode.Vertical);
                // TileFlipX mirrors the gradient wherever the fill rectangle extends beyond the
                // brush rectangle, so no hard seam appears at the repeat.
                degraBrush.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipX;
                // The gradient fills the straight-edged band between header and footer, one pixel
                // narrower and shorter than the brush rectangle. Example: Height 40 after margins,
                // header 10, footer 10 gives a band 19 pixels high, starting at y+10.
                M.FillRectangle(degraBrush, new Rectangle(x, y + ImageSetting.HeaderHeight, Width - 1, Height - ImageSetting.HeaderHeight - ImageSetting.FooterHeight - 1));

                degraBrush.Dispose();

                // relleno del panel inferior
                GP = new GraphicsPath();
                // The footer's flat top edge is placed at Height - FooterHeight on the
                // margin-reduced Height, without adding y. With Height 40 and FooterHeight 10 it
                // sits at row 30, and the footer is painted over whatever the body band left
                // there.
                GP.AddLine(new Point(Width + x - 1, Height - ImageSetting.FooterHeight), new Point(Width + x - 1, Height - ImageSetting.FooterHeight));
                GP.AddArc(BottomRight, 360, Ang);
                GP.AddArc(BottomLeft, 90, Ang);
                GP.AddLine(new Point(x, Height - ImageSetting.FooterHeight), new Point(x, Height - ImageSetting.FooterHeight));
                // The footer reuses BackgroundTransparency, so the header, the body ends and the
                // footer all share one alpha.
                SolidBrush brFooter = new SolidBrush(Color.FromArgb(ImageSetting.BackgroundTransparency, ImageSetting.BackColorFooter));
                GP.CloseAllFigures();
                M.FillPath(brFooter, GP);
                brFooter.Dispose();
                GP.Dispose();

                // Dibuja el borde
                M.SmoothingMode = SmoothingMode.HighQuality;
                // The full rounded outline is rebuilt for the border, which is stroked over the
                // edges of all three fills.
                GP = new GraphicsPath();
                GP.AddArc(TopLeft, 180, Ang);
                GP.AddArc(TopRight, 270, Ang);
                GP.AddArc(BottomRight, 360, Ang);
                GP.AddArc(BottomLeft, 90, Ang);
                GP.CloseAllFigures();

                if (ImageSetting.BorderSize > 0)
                {
                    M.SmoothingMode = SmoothingMode.AntiAlias;
                    // The border alpha comes from BorderTransparency and is independent of the
                    // fill alpha.
                    Pen penBorder = new Pen(Color.FromArgb(ImageSetting.BorderTransparency, ImageSetting.BorderColor), ImageSetting.BorderSize);
                    M.DrawPath(penBorder, GP);
                    penBorder.Dispose();
                }

                GP.Dispose();
                M.Dispose();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return img;
        }

        //Rectangulo degradado redondeado en forma L
        public static Bitmap DrawRoundedRectangleLBicolorGradient(RoundedRectangleLBicolorGradientSettings ImageSetting)
        {
            // Margin and corner arithmetic is the same as in the plain bicolor-gradient version;
            // the two indents then cut away the lower-left part of the rectangle.
            Size CornerSize = new Size(ImageSetting.CornerSizeX, ImageSetting.CornerSizeY);
            int x = 0;					 // Start Corner X position
            int y = 0;					//Start Corner Y position
            int Height = ImageSetting.Height;	//Height
            int Width = ImageSetting.Width;		//Width

            x = x + ImageSetting.MarginX;
            y = y + ImageSetting.MarginY;

            Height = Height - (ImageSetting.MarginY * 2);
            Width = Width - (ImageSetting.MarginX * 2);

            int m_x1 = Convert.ToInt32(Width + x - CornerSize.Width) - 1;
            int m_y1 = Convert.ToInt32(Height + y - CornerSize.Height) - 1;

            float Ang = 90;

            Bitmap img = null;

            try
            {
                img = new Bitmap(ImageSetting.Width, ImageSetting.Height, PixelFormat.Format32bppArgb);

                Graphics M = Graphics.FromImage(img);
                M.SmoothingMode = SmoothingMode.None;

                // formato transparente
                Rectangle rect = new Rectangle(0, 0, ImageSetting.Width, ImageSetting.Height);
                SolidBrush brush = new SolidBrush(ImageSetting.BackGroundColor);

                M.FillRectangle(brush, rect);
                brush.Dispose();
                // Fin de formato transparente

                M.SmoothingMode = SmoothingMode.None;

                Rectangle TopLeft = new Rectangle(x, y, CornerSize.Width, CornerSize.Height);
                Rectangle TopRight = new Rectangle(m_x1, y, CornerSize.Width, CornerSize.Height);
                // The corner box for the lower arm's bottom-left corner sits at x+IndentX, the
                // left edge of that arm.
                Rectangle BottomRightInt = new Rectangle(x + ImageSetting.IndentX, m_y1, CornerSize.Width, CornerSize.Height);
                // The corner box for the whole shape's bottom-right corner, at m_x1 and m_y1 like
                // the other methods' bottom-right box.
                Rectangle BottomLeftInt = new Rectangle(m_x1, m_y1, CornerSize.Width, CornerSize.Height);
                // The corner box for the upper part's bottom-left corner, placed so that its arc
                // ends at y+IndentY.
                Rectangle BottomRightExt = new Rectangle(x, y + ImageSetting.IndentY - CornerSize.Height, CornerSize.Width, CornerSize.Height);
                // The concave inner corner box, placed just left of x+IndentX and just below
                // y+IndentY. Example: x=5, y=5, IndentX 40, IndentY 30, corner 10 gives a box at
                // (35, 35).
                Rectangle BottomLeftExt = new Rectangle(x + ImageSetting.IndentX - CornerSize.Width, y + ImageSetting.IndentY, CornerSize.Width, CornerSize.Height);

                // dibujamos muy cuadradito...
                GraphicsPath GP = new GraphicsPath();
                //  Relleno del panel superior
                GP.AddLine(new Point(x, (y + ImageSetting.HeaderHeight)), new Point(x, (y + ImageSetting.HeaderHeight)));
                // The header strip spans the full width of the top, built as in the other bicolor
                // methods.
                GP.AddArc(TopLeft, 180, Ang);
                GP.AddArc(TopRight, 270, Ang);
                GP.AddLine(new Point(Width + x - 1, (y + ImageSetting.HeaderHeight)), new Point(Width + x - 1, (y + ImageSetting.HeaderHeight)));
                SolidBrush brHeader = new SolidBrush(Color.FromArgb(ImageSetting.BackgroundTransparency, ImageSetting.BackColorHeader));
                GP.CloseAllFigures();
                M.FillPath(brHeader, GP);
                brHeader.Dispose();
                GP.Dispose();

                // Contorno en L para recortar el degradado
                GP = new GraphicsPath();
                // L outline, in clockwise order: along the top, down the right side to the bottom,
                // left along the bottom only as far as x+IndentX, up to y+IndentY, then left to x
                // and back up to the start.
                GP.AddArc(TopLeft, 180, Ang);
                GP.AddArc(TopRight, 270, Ang);
                GP.AddArc(BottomLeftInt, 360, Ang);
                GP.AddArc(BottomRightInt, 90, Ang);
                // A negative sweep runs counterclockwise from 0 to 270 degrees, which makes this
                // corner curve inward, into the notch cut out of the lower left.
                GP.AddArc(BottomLeftExt, 360, -Ang);
                GP.AddArc(BottomRightExt, 90, Ang);
                GP.CloseAllFigures();

                // Clipping to the L outline keeps the rectangular gradient band from painting into
                // the notch or outside the rounded corners.
                M.SetClip(GP);

                // degradado del body
                LinearGradientBrush degraBrush = new LinearGradientBrush(new Rectangle(x, y + ImageSetting.HeaderHeight, Width, Height - ImageSetting.HeaderHeight - ImageSetting.FooterHeight),
                                                                 Color.FromArgb(ImageSetting.BackgroundTransparency, ImageSetting.BackColorHeader),
                                                                 Color.FromArgb(ImageSetting.BackgroundTransparency, ImageSetting.BackColorFooter),
                                                                 LinearGradientMode.Vertical);
                degraBrush.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipX;
                // The gradient band is the same as in the non-L version; only the clip gives it
                // its L shape.
                M.FillRectangle(degraBrush, new Rectangle(x, y + ImageSetting.HeaderHeight, Width - 1, Height - ImageSetting.HeaderHeight - ImageSetting.FooterHeight - 1));
                degraBrush.Dispose();
                // The clip is removed here so the footer and border that follow are not limited to
                // the L outline.
                M.ResetClip();
                GP.Dispose();

                // relleno del panel inferior
                GP = new GraphicsPath();
                // The footer covers only the lower arm: it starts at the right edge at Height -
                // FooterHeight, runs around the arm's two bottom corners, and returns at
                // x+IndentX.
                GP.AddLine(new Point(Width + x - 1, Height - ImageSetting.FooterHeight), new Point(Width + x - 1, Height - ImageSetting.FooterHeight));
                GP.AddArc(BottomLeftInt, 360, Ang);
                GP.AddArc(BottomRightInt, 90, Ang);
                GP.AddLine(new Point(x + ImageSetting.IndentX, Height - ImageSetting.FooterHeight), new Point(x + ImageSetting.IndentX, Height - ImageSetting.FooterHeight));
                SolidBrush brFooter = new SolidBrush(Color.FromArgb(ImageSetting.BackgroundTransparency, ImageSetting.BackColorFooter));
                GP.CloseAllFigures();
                M.FillPath(brFooter, GP);
                brFooter.Dispose();
                GP.Dispose();

                // Dibuja el borde
                M.SmoothingMode = SmoothingMode.HighQuality;
                GP = new GraphicsPath();
                // The border follows the same six-arc L outline that was used for the clip.
                GP.AddArc(TopLeft, 180, Ang);
                GP.AddArc(TopRight, 270, Ang);
                GP.AddArc(BottomLeftInt, 360, Ang);
                GP.AddArc(BottomRightInt, 90, Ang);
                GP.AddArc(BottomLeftExt, 360, -Ang);
                GP.AddArc(BottomRightExt, 90, Ang);
                GP.CloseAllFigures();
                
              if (ImageSetting.BorderSize > 0)
                {
                    M.SmoothingMode = SmoothingMode.AntiAlias;
                    Pen penBorder = new Pen(Color.FromArgb(ImageSetting.BorderTransparency, ImageSetting.BorderColor), ImageSetting.BorderSize);

                    M.DrawPath(penBorder, GP);
                    penBorder.Dispose();
                }

                GP.Dispose();
                M.Dispose();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return img;
        }

        // Dibuja un Cajón degradado
        public static Bitmap DrawRoundedEditorTabGradient(RoundedEditorRegionGradientSettings ImageSetting)
        {
            // Draws a panel with a tab on its top-left: the tab holds centered text, and the body
            // below spans the full width.
            Size CornerSize = new Size(ImageSetting.CornerSizeX, ImageSetting.CornerSizeY);
            int x = 0;					 // Start Corner X position
            int y = 0;					//Start Corner Y position
            int Height = ImageSetting.Height;	//Height
            int Width = ImageSetting.Width;		//Width

            x = x + ImageSetting.MarginX;
            y = y + ImageSetting.MarginY;

            Height = Height - (ImageSetting.MarginY * 2);
            Width = Width - (ImageSetting.MarginX * 2);

            int m_x1 = Convert.ToInt32(Width + x - CornerSize.Width) - 1;
            int m_y1 = Convert.ToInt32(Height + y - CornerSize.Height) - 1;

            float Ang = 90;

            Bitmap img = null;

            try
            {
                img = new Bitmap(ImageSetting.Width, ImageSetting.Height, PixelFormat.Format32bppArgb);

                Graphics M = Graphics.FromImage(img);
                M.SmoothingMode = SmoothingMode.None;

                //  formato transparente
                Rectangle rect = new Rectangle(0, 0, ImageSetting.Width, ImageSetting.Height);
                SolidBrush brush = new SolidBrush(ImageSetting.BackGroundColor);

                M.FillRectangle(brush, rect);
                brush.Dispose();
                //  Fin de formato transparente

                M.SmoothingMode = SmoothingMode.HighQuality;

                // The tab width in pixels. A CaptionWidth of -1 with no text leaves it at -1, and
                // the else branch then draws a plain rectangle with no tab.
                int tbweight = ImageSetting.CaptionWidth;

                if ((ImageSetting.CaptionWidth == -1) && ((ImageSetting.Text != null) && (ImageSetting.Text.Length > 0)))
                {
                    // The tab width is the measured text width truncated to an integer plus 16
                    // pixels of padding; text measuring 43.7 pixels gives 59.
                    tbweight = (int)M.MeasureString(ImageSetting.Text, ImageSetting.TextFont).Width + 16;
                }

                GraphicsPath GP = new GraphicsPath();

                if (tbweight >= 0)
                {
                    // Despite their names, BottomLeft holds the body's top-right corner at
                    // y+CaptionHeight, and TopRight holds the bottom-left corner.
                    Rectangle TopLeft = new Rectangle(x, y, CornerSize.Width, CornerSize.Height);
                    Rectangle BottomLeft = new Rectangle(m_x1, y + ImageSetting.CaptionHeight, CornerSize.Width, CornerSize.Height);
                    Rectangle TopRight = new Rectangle(x, m_y1, CornerSize.Width, CornerSize.Height);
                    Rectangle ActiveRight = new Rectangle(m_x1, m_y1, CornerSize.Width, CornerSize.Height);
                    // The tab's top-right corner box starts at x+tbweight. The concave box next to
                    // it sits one corner width further right, ending at the body's top edge
                    // y+CaptionHeight.
                    Rectangle TopRegTopRight = new Rectangle(x + tbweight, y, CornerSize.Width, CornerSize.Height);
                    Rectangle TopRegInTopLeft = new Rectangle(x + tbweight + CornerSize.Width, y + ImageSetting.CaptionHeight - CornerSize.Height, CornerSize.Width, CornerSize.Height);

                    // Path order: tab top-left, tab top-right, an inward curve at the base of the
                    // tab (sweep -90), body top-right, body bottom-right, body bottom-left.
                    // Closing the figure gives the left side, which runs straight through tab and
                    // body.
                    GP.AddArc(TopLeft, 180, Ang);
                    GP.AddArc(TopRegTopRight, 270, Ang);
                    GP.AddArc(TopRegInTopLeft, 180, -Ang);
                    GP.AddArc(BottomLeft, 270, Ang);
                    GP.AddArc(ActiveRight, 360, Ang);
                    GP.AddArc(TopRight, 90, Ang);
                }
                else
                {
                    // Without a tab, the outline is a plain four-corner rounded rectangle whose
                    // top lies at y.
                    Rectangle TopLeft = new Rectangle(x, y, CornerSize.Width, CornerSize.Height);
                    Rectangle BottomLeft = new Rectangle(m_x1, y, CornerSize.Width, CornerSize.Height);
                    Rectangle TopRight = new Rectangle(x, m_y1, CornerSize.Width, CornerSize.Height);
                    Rectangle ActiveRight = new Rectangle(m_x1, m_y1, CornerSize.Width, CornerSize.Height);

                    GP.AddArc(TopLeft, 180, Ang);
                    GP.AddArc(BottomLeft, 270, Ang);
                    GP.AddArc(ActiveRight, 360, Ang);
                    GP.AddArc(TopRight, 90, Ang);
                }

                // The start and end colors of the gradient take their alpha from the matching
                // _Alfa fields, so the fill can fade in opacity as well as in color.
                LinearGradientBrush fillBrush = new LinearGradientBrush(rect, Color.FromArgb(ImageSetting.BackColorFrom_Alfa, ImageSetting.BackColorFrom), Color.FromArgb(ImageSetting.BackColorTo_Alfa, ImageSetting.BackColorTo), ImageSetting.Angle);
                GP.CloseAllFigures();
                M.FillPath(fillBrush, GP);
                fillBrush.Dispose();

                if (ImageSetting.BorderSize > 0)
                {
                    Pen penBorder = new Pen(Color.FromArgb(ImageSetting.Border_Alfa, ImageSetting.BorderColor), ImageSetting.BorderSize);
                    M.DrawPath(penBorder, GP);
                    penBorder.Dispose();
                }

                // Print the text.
                if ((ImageSetting.Text != null) && (ImageSetting.Text.Length > 0))
                {
                    SolidBrush sbrush = new SolidBrush(ImageSetting.TextColor);

                    StringFormat sf = new StringFormat();
                    sf.Alignment = StringAlignment.Center;
                    sf.Trimming = StringTrimming.EllipsisCharacter;
                    sf.LineAlignment = StringAlignment.Center;

                    M.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                    // The text is centered in a box of the tab's size at the top-left, so it lands
                    // inside the tab.
                    Rectangle TextRect = new Rectangle(x, y, tbweight, ImageSetting.CaptionHeight);
                    M.DrawString(ImageSetting.Text, ImageSetting.TextFont, sbrush, TextRect, sf);
                    sbrush.Dispose();
                    sf.Dispose();
                }

                GP.Dispose();
                M.Dispose();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return img;
        }

        // Dibuja una región
        public static Bitmap DrawRoundedEditorBloqGradient(RoundedEditorRegionGradientSettings ImageSetting)
        {
            // Draws a rounded block with a gradient fill, an optional border, and text at the
            // top-left.
            Size CornerSize = new Size(ImageSetting.CornerSizeX, ImageSetting.CornerSizeY);
            int x = 0;					 // Start Corner X position
            int y = 0;					//Start Corner Y position
            int Height = ImageSetting.Height;	//Height
            int Width = ImageSetting.Width;		//Width

            x = x + ImageSetting.MarginX;
            y = y + ImageSetting.MarginY;

            Height = Height - (ImageSetting.MarginY * 2);
            Width = Width - (ImageSetting.MarginX * 2);

            int m_x1 = Convert.ToInt32(Width + x - CornerSize.Width) - 1;
            int m_y1 = Convert.ToInt32(Height + y - CornerSize.Height) - 1;

            float Ang = 90;

            Bitmap img = null;

            try
            {
                img = new Bitmap(ImageSetting.Width, ImageSetting.Height, PixelFormat.Format32bppArgb);

                Graphics M = Graphics.FromImage(img);
                M.SmoothingMode = SmoothingMode.None;

                // formato transparente
                Rectangle rect = new Rectangle(0, 0, ImageSetting.Width, ImageSetting.Height);
                SolidBrush brush = new SolidBrush(ImageSetting.BackGroundColor);

                M.FillRectangle(brush, rect);
                brush.Dispose();
                // Fin de formato transparente

                M.SmoothingMode = SmoothingMode.HighQuality;

                // Here the width is used only for the text box; it has no effect on the outline.
                int tbweight = ImageSetting.CaptionWidth;

                if ((ImageSetting.CaptionWidth == -1) && ((ImageSetting.Text != null) && (ImageSetting.Text.Length > 0)))
                {
                    tbweight = (int)M.MeasureString(ImageSetting.Text, ImageSetting.TextFont).Width + 16;
                }

                GraphicsPath GP = new GraphicsPath();

                // Both branches add the same four-corner outline, so the shape does not depend on
                // tbweight.
                if (tbweight >= 0)
                {
                    Rectangle TopLeft = new Rectangle(x, y, CornerSize.Width, CornerSize.Height);
                    Rectangle TopRight = new Rectangle(m_x1, y, CornerSize.Width, CornerSize.Height);
                    Rectangle BottomLeft = new Rectangle(x, m_y1, CornerSize.Width, CornerSize.Height);
                    Rectangle BottomRight = new Rectangle(m_x1, m_y1, CornerSize.Width, CornerSize.Height);

                    GP.AddArc(TopLeft, 180, Ang);
                    GP.AddArc(TopRight, 270, Ang);
                    GP.AddArc(BottomRight, 360, Ang);
                    GP.AddArc(BottomLeft, 90, Ang);
                }
                else
                {
                    Rectangle TopLeft = new Rectangle(x, y, CornerSize.Width, CornerSize.Height);
                    Rectangle TopRight = new Rectangle(m_x1, y, CornerSize.Width, CornerSize.Height);
                    Rectangle BottomLeft = new Rectangle(x, m_y1, CornerSize.Width, CornerSize.Height);
                    Rectangle BottomRight = new Rectangle(m_x1, m_y1, CornerSize.Width, CornerSize.Height);

                    GP.AddArc(TopLeft, 180, Ang);
                    GP.AddArc(TopRight, 270, Ang);
                    GP.AddArc(BottomRight, 360, Ang);
                    GP.AddArc(BottomLeft, 90, Ang);
                }

                // The gradient end colors carry their own alpha values, as in the tab method.
                LinearGradientBrush fillBrush = new LinearGradientBrush(rect, Color.FromArgb(ImageSetting.BackColorFrom_Alfa, ImageSetting.BackColorFrom), Color.FromArgb(ImageSetting.BackColorTo_Alfa, ImageSetting.BackColorTo), ImageSetting.Angle);
                GP.CloseAllFigures();
                M.FillPath(fillBrush, GP);
                fillBrush.Dispose();

                if (ImageSetting.BorderSize > 0)
                {
                    Pen penBorder = new Pen(Color.FromArgb(ImageSetting.Border_Alfa, ImageSetting.BorderColor), ImageSetting.BorderSize);
                    M.DrawPath(penBorder, GP);
                    penBorder.Dispose();
                }

                // Print the text.
                if ((ImageSetting.Text != null) && (ImageSetting.Text.Length > 0))
                {
                    SolidBrush sbrush = new SolidBrush(ImageSetting.TextColor);

                    StringFormat sf = new StringFormat();
                    // Near alignment on both axes places the text at the top-left of its box
                    // instead of centering it.
                    sf.Alignment = StringAlignment.Near;
                    sf.Trimming = StringTrimming.EllipsisCharacter;
                    sf.LineAlignment = StringAlignment.Near;

                    M.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                    // The text box is offset by the margin a second time, because x and y already
                    // include it: with MarginX 4 the text starts at x = 8.
                    Rectangle TextRect = new Rectangle(x + ImageSetting.MarginX, y + ImageSetting.MarginY, tbweight, ImageSetting.CaptionHeight);
                    M.DrawString(ImageSetting.Text, ImageSetting.TextFont, sbrush, TextRect, sf);
                    sbrush.Dispose();
                    sf.Dispose();
                }

                GP.Dispose();
                M.Dispose();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return img;
        }

        // Dibuja una barra para una región
        public static Bitmap DrawRoundedEditorBarGradient(RoundedEditorBarGradientSettings ImageSetting)
        {
            // Draws a rounded outer bar, then a smaller rounded inner panel to the right of a
            // caption area, and then the caption text.
            Size CornerSize = new Size(ImageSetting.CornerSizeX, ImageSetting.CornerSizeY);
            int x = 0;					 // Start Corner X position
            int y = 0;					//Start Corner Y position
            int Height = ImageSetting.Height;	//Height
            int Width = ImageSetting.Width;		//Width

            x = x + ImageSetting.MarginX;
            y = y + ImageSetting.MarginY;

            Height = Height - (ImageSetting.MarginY * 2);
            Width = Width - (ImageSetting.MarginX * 2);

            int m_x1 = Convert.ToInt32(Width + x - CornerSize.Width) - 1;
            int m_y1 = Convert.ToInt32(Height + y - CornerSize.Height) - 1;

            float Ang = 90;

            Bitmap img = null;

            try
            {
                img = new Bitmap(ImageSetting.Width, ImageSetting.Height, PixelFormat.Format32bppArgb);

                Graphics M = Graphics.FromImage(img);
                M.SmoothingMode = SmoothingMode.None;

                // formato transparente
                Rectangle rect = new Rectangle(0, 0, ImageSetting.Width, ImageSetting.Height);
                SolidBrush brush = new SolidBrush(ImageSetting.BackGroundColor);

                M.FillRectangle(brush, rect);
                brush.Dispose();
                // Fin de formato transparente

                M.SmoothingMode = SmoothingMode.HighQuality;

                // The caption width decides where the inner panel starts and how wide the caption
                // text box is.
                int tbweight = ImageSetting.CaptionWidth;

                if ((ImageSetting.CaptionWidth == -1) && ((ImageSetting.Text != null) && (ImageSetting.Text.Length > 0)))
                {
                    tbweight = (int)M.MeasureString(ImageSetting.Text, ImageSetting.TextFont).Width + 16;
                }

                GraphicsPath GP = new GraphicsPath();

                // The outer outline is a plain four-corner rounded rectangle over the
                // margin-reduced area.
                Rectangle TopLeft = new Rectangle(x, y, CornerSize.Width, CornerSize.Height);
                Rectangle TopRight = new Rectangle(m_x1, y, CornerSize.Width, CornerSize.Height);
                Rectangle BottomLeft = new Rectangle(x, m_y1, CornerSize.Width, CornerSize.Height);
                Rectangle BottomRight = new Rectangle(m_x1, m_y1, CornerSize.Width, CornerSize.Height);

                GP.AddArc(TopLeft, 180, Ang);
                GP.AddArc(TopRight, 270, Ang);
                GP.AddArc(BottomRight, 360, Ang);
                GP.AddArc(BottomLeft, 90, Ang);

                // Outer gradient and border are drawn first, so the inner panel drawn afterwards
                // lies on top of them.
                LinearGradientBrush fillBrush = new LinearGradientBrush(rect, Color.FromArgb(ImageSetting.BackColorFrom_Alfa, ImageSetting.BackColorFrom), Color.FromArgb(ImageSetting.BackColorTo_Alfa, ImageSetting.BackColorTo), ImageSetting.Angle);
                GP.CloseAllFigures();
                M.FillPath(fillBrush, GP);
                fillBrush.Dispose();

                if (ImageSetting.BorderSize > 0)
                {
                    Pen penBorder = new Pen(Color.FromArgb(ImageSetting.Border_Alfa, ImageSetting.BorderColor), ImageSetting.BorderSize);
                    M.DrawPath(penBorder, GP);
                    penBorder.Dispose();
                }

                GP.Dispose();

                // A new path is built for the inner panel, which is inset by the margin a second
                // time on every side.
                GP = new GraphicsPath();

                // The inner panel's left edge is x + tbweight + MarginX. Example: MarginX 4 and
                // tbweight 59 give a panel starting at 4+59+4 = 67, leaving room for the caption
                // on the left.
                TopLeft = new Rectangle(x + tbweight + ImageSetting.MarginX, y + ImageSetting.MarginY, CornerSize.Width, CornerSize.Height);
                TopRight = new Rectangle(m_x1 - ImageSetting.MarginX, y + ImageSetting.MarginY, CornerSize.Width, CornerSize.Height);
                BottomLeft = new Rectangle(x + tbweight + ImageSetting.MarginX, m_y1 - ImageSetting.MarginY, CornerSize.Width, CornerSize.Height);
                BottomRight = new Rectangle(m_x1 - ImageSetting.MarginX, m_y1 - ImageSetting.MarginY, CornerSize.Width, CornerSize.Height);

                GP.AddArc(TopLeft, 180, Ang);
                GP.AddArc(TopRight, 270, Ang);
                GP.AddArc(BottomRight, 360, Ang);
                GP.AddArc(BottomLeft, 90, Ang);

                // The inner gradient uses the Int_ colors and alphas but the same Angle and
                // full-bitmap rectangle as the outer one.
                fillBrush = new LinearGradientBrush(rect, Color.FromArgb(ImageSetting.Int_BackColorFrom_Alfa, ImageSetting.Int_BackColorFrom), Color.FromArgb(ImageSetting.Int_BackColorTo_Alfa, ImageSetting.Int_BackColorTo), ImageSetting.Angle);
                GP.CloseAllFigures();
                M.FillPath(fillBrush, GP);
                fillBrush.Dispose();

                // The inner border is controlled separately by Int_BorderSize; zero or less skips
                // it.
                if (ImageSetting.Int_BorderSize > 0)
                {
                    Pen penBorder = new Pen(Color.FromArgb(ImageSetting.Int_Border_Alfa, ImageSetting.Int_BorderColor), ImageSetting.Int_BorderSize);
                    M.DrawPath(penBorder, GP);
                    penBorder.Dispose();
                }

                GP.Dispose();

                // Print the text.
                if ((ImageSetting.Text != null) && (ImageSetting.Text.Length > 0))
                {
                    SolidBrush sbrush = new SolidBrush(ImageSetting.TextColor);

                    StringFormat sf = new StringFormat();
                    sf.Alignment = StringAlignment.Near;
                    sf.Trimming = StringTrimming.EllipsisCharacter;
                    sf.LineAlignment = StringAlignment.Near;

                    M.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                    // The caption text sits at the doubled margin offset in the area left of the
                    // inner panel, tbweight wide and CaptionHeight tall.
                    Rectangle TextRect = new Rectangle(x + ImageSetting.MarginX, y + ImageSetting.MarginY, tbweight, ImageSetting.CaptionHeight);
                    M.DrawString(ImageSetting.Text, ImageSetting.TextFont, sbrush, TextRect, sf);
                    sbrush.Dispose();
                    sf.Dispose();
                }

                GP.Dispose();
                M.Dispose();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return img;
        }

        //--------------------------------matrices de transformacion de imagenes---------------------
        public enum ImageTransformationMATRIXKind
        {
            /// <summary>
            /// Selects the matrix that GenerateImageTransformationMATRIX returns.
            /// </summary>
            Normal,
            GrayScale,
            Sepia
        }

        /// <summary>
        /// Valores para una matriz de transformacion de imagenes
        /// </summary>
        public static float[][] GenerateImageTransformationMATRIX(ImageTransformationMATRIXKind imMk, float Transparency)
        {
            // Each result is a 5x5 matrix in the layout ColorMatrix expects: a pixel [R, G, B, A,
            // 1] is multiplied by it as a row vector, so row i gives what input channel i
            // contributes to each output channel.
            switch (imMk)
            {
                case ImageTransformationMATRIXKind.Normal:

                    float[][] CM_NORMAL = new float[5][];

                    CM_NORMAL[0] = new float[] { 1, 0, 0, 0, 0 };
                    CM_NORMAL[1] = new float[] { 0, 1, 0, 0, 0 };
                    CM_NORMAL[2] = new float[] { 0, 0, 1, 0, 0 };
                    // Transparency scales alpha: 0.5 halves the opacity of every pixel, and 1
                    // keeps it unchanged.
                    CM_NORMAL[3] = new float[] { 0, 0, 0, Transparency, 0 };
                    CM_NORMAL[4] = new float[] { 0, 0, 0, 0, 1 };
                    return CM_NORMAL;

                case ImageTransformationMATRIXKind.GrayScale:

                    float[][] CM_GRAY = new float[5][];

                    // Each output channel receives the same weighted sum of the inputs, which
                    // gives a gray pixel. Pure red (1,0,0) becomes (0.299, 0.299, 0.299).
                    CM_GRAY[0] = new float[] { 0.299f, 0.299f, 0.299f, 0, 0 };
                    CM_GRAY[1] = new float[] { 0.587f, 0.587f, 0.587f, 0, 0 };
                    CM_GRAY[2] = new float[] { 0.114f, 0.114f, 0.114f, 0, 0 };
                    CM_GRAY[3] = new float[] { 0, 0, 0, Transparency, 0 };
                    // In the gray and sepia matrices the last row adds no offset to any channel.
                    CM_GRAY[4] = new float[] { 0, 0, 0, 0, 0 };
                    return CM_GRAY;

                case ImageTransformationMATRIXKind.Sepia:

                    float[][] CM_SEPIA = new float[5][];

                    // Output red = 0.393R + 0.769G + 0.189B, and likewise per column. White
                    // (1,1,1) gives red 1.351, green 1.203 and blue 0.937, and GDI+ clamps values
                    // above 1.
                    CM_SEPIA[0] = new float[] { 0.393f, 0.349f, 0.272f, 0, 0 };
                    CM_SEPIA[1] = new float[] { 0.769f, 0.686f, 0.534f, 0, 0 };
                    CM_SEPIA[2] = new float[] { 0.189f, 0.168f, 0.131f, 0, 0 };
                    CM_SEPIA[3] = new float[] { 0, 0, 0, Transparency, 0 };
                    CM_SEPIA[4] = new float[] { 0, 0, 0, 0, 0 };
                    return CM_SEPIA;

                // Any value outside the enum gets the same matrix as Normal.
                default:
                    float[][] CM_Default = new float[5][];

                    CM_Default[0] = new float[] { 1, 0, 0, 0, 0 };
                    CM_Default[1] = new float[] { 0, 1, 0, 0, 0 };
                    CM_Default[2] = new float[] { 0, 0, 1, 0, 0 };
                    CM_Default[3] = new float[] { 0, 0, 0, Transparency, 0 };
                    CM_Default[4] = new float[] { 0, 0, 0, 0, 1 };

                    return CM_Default;
            }
        } // fin de GenerateImageTransformationMATRIX(...)

        /// <summary>
        /// Builds a cursor from a bitmap, drawn at 75% opacity with its hotspot at the center. When
        /// tipo is 1, a red circle with a diagonal slash is overlaid; white pixels become
        /// transparent.
        /// </summary>
        public static unsafe Cursor CreateCursor(Bitmap imgOrigin, int tipo)
        {
            int k_ancho = imgOrigin.Width;
            int k_alto = imgOrigin.Height;

            // The frame bitmap has the same size as the source and receives the final composed
            // image.
            Bitmap imgMarco = new Bitmap(k_ancho, k_alto, PixelFormat.Format32bppArgb);

            // declaración de un área de dimensiones iguales a las de la imagen
            RectangleF dibujo = new RectangleF(0, 0, k_ancho, k_alto);

            // declaración de GraphicsPath, y adición del rectángulo con área de dibujo
            GraphicsPath ruta = new GraphicsPath();

            ruta.AddRectangle(dibujo);

            using (Graphics g = Graphics.FromImage(imgMarco))
            {
                // The source bitmap is copied, so the overlay drawn below never changes the
                // caller's bitmap.
                Bitmap img = new Bitmap(imgOrigin);
                // The first overlay is drawn onto the copy, so it is dimmed along with the image
                // by the matrix below.
                if (tipo == 1)
                {
                    Graphics dibujante = Graphics.FromImage(img);
                    Rectangle cir2;
                    if (k_ancho < k_alto)
                    {
                        // The circle lies in the centered square whose side is the shorter image
                        // side. A 64x48 image gives the square (8, 0, 48, 48).
                        cir2 = new Rectangle(0, (k_alto - k_ancho) / 2, k_ancho, k_ancho);
                    }
                    else
                    {
                        cir2 = new Rectangle((k_ancho - k_alto) / 2, 0, k_alto, k_alto);
                    }
                    // The circle is inset by 20 pixels on each side; the 64x48 example ends at
                    // (28, 20, 8, 8). An image whose shorter side is 40 pixels or less leaves no
                    // positive size.
                    cir2.X = cir2.X + 20;
                    cir2.Y = cir2.Y + 20;
                    cir2.Width = cir2.Width - 40;
                    cir2.Height = cir2.Height - 40;
                    dibujante.SmoothingMode = SmoothingMode.HighQuality;
                    dibujante.DrawEllipse(new Pen(Color.Red, 6.0f), cir2);
                    // The slash runs from the circle box's top-right corner to its bottom-left
                    // corner.
                    dibujante.DrawLine(new Pen(Color.Red, 6.0f), new Point(cir2.X + cir2.Width, cir2.Y), new Point(cir2.X, cir2.Y + cir2.Height));
                    dibujante.Dispose();
                }

                // An identity color matrix except for the alpha factor 0.75, so every pixel keeps
                // its color at three quarters of its opacity.
                float[][] matrixItems ={ new float[] {1, 0, 0, 0, 0},
                                        new float[] {0, 1, 0, 0, 0},
                                        new float[] {0, 0, 1, 0, 0},
                                        new float[] {0, 0, 0, 0.75f, 0},
                                        new float[] {0, 0, 0, 0, 1}};
                ColorMatrix colorMatrix = new ColorMatrix(matrixItems);

                ImageAttributes imageAtt = new ImageAttributes();
                imageAtt.SetColorMatrix( colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                // Copies the image pixel for pixel into the frame, with the 0.75 alpha factor
                // applied.
                g.DrawImage( img, new Rectangle(0, 0, k_ancho, k_alto), 0, 0, k_ancho, k_alto, GraphicsUnit.Pixel, imageAtt);

                // The circle and slash are drawn a second time, straight onto the frame, so they
                // appear at full opacity over the dimmed copy.
                if (tipo == 1)
                {
                    Rectangle cir;
                    if (k_ancho < k_alto)
                    {
                        cir = new Rectangle(0, (k_alto - k_ancho) / 2, k_ancho, k_ancho);
                    }
                    else
                    {
                        cir = new Rectangle((k_ancho - k_alto) / 2, 0, k_alto, k_alto);
                    }
                    cir.X = cir.X + 20;
                    cir.Y = cir.Y + 20;
                    cir.Width = cir.Width - 40;
                    cir.Height = cir.Height - 40;
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    g.DrawEllipse(new Pen(Color.Red, 6.0f), cir);
                    g.DrawLine(new Pen(Color.Red, 6.0f), new Point(cir.X + cir.Width, cir.Y), new Point(cir.X, cir.Y + cir.Height));
                }

                // fuerza el dibujo
                g.Flush();

                // liberar recursos
                g.Dispose();
            }
            // convertir el marco en transparente
            imgMarco.MakeTransparent(Color.White);

            // convertir el area de dibujo a icono del sistema
            IconInfo iInfo = new IconInfo();
            // The flag marks this as a cursor, and the hotspot is at the center: a 64x48 image
            // gives (32, 24).
            iInfo.fIcon = false;
            iInfo.xHotspot = k_ancho / 2;
            iInfo.yHotspot = k_alto / 2;

            // The mask and color handles are two separate HBITMAPs made from the same frame.
            iInfo.hbmMask = imgMarco.GetHbitmap();
            iInfo.hbmColor = imgMarco.GetHbitmap();

            // The pointer refers to the local struct and is used only during this call.
            // CreateIconIndirect copies the bitmaps, so both HBITMAPs are deleted right after it.
            IntPtr ptrIconInfo = new IntPtr(&iInfo);
            IntPtr iHandle = CreateIconIndirect(ptrIconInfo);
            DeleteObject(iInfo.hbmMask);
            DeleteObject(iInfo.hbmColor);
            // The returned Cursor wraps the handle made by CreateIconIndirect.
            return new Cursor(iHandle);

        } // CreateCursor()


    }


}
