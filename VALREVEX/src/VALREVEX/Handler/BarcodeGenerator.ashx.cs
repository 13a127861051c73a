/*
 * Renders a requested code as a Code 39 barcode JPEG. The code is drawn in a barcode font and
 * saved to an in-memory JPEG. That JPEG is reloaded, shrunk to the requested size and written to
 * the response.
 */
using System;
using System.Linq;
using System.Web;
using TextImageGenerator;
using System.Drawing;
using System.IO;


namespace VALREVEX.Handler
{
    public class BarcodeGenerator : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            try
            {

                // Request[...] searches the query string, form, cookies and server variables. If
                // no cId is found, nothing is written and the response stays empty.
                if (context.Request["cId"] != null){
                    string code = context.Request["cId"].ToString();
                    
                    // Width and height default to 250 and 70 pixels, and any value Convert.ToInt32
                    // rejects falls back to the same default. The height parameter is read under
                    // the name cheigth.
                    int img_width=250;
                    if (context.Request["cWidth"] != null)
                    {
                        try {
                            img_width = Convert.ToInt32(context.Request["cWidth"].ToString());
                        }
                        catch (Exception) {
                            img_width = 250;
                        }
                    }
                    
                    int img_heigth=70;
                    if (context.Request["cheigth"] != null)
                    {
                        try {
                            img_heigth = Convert.ToInt32(context.Request["cheigth"].ToString());
                        }
                        catch (Exception) {
                            img_heigth = 70;
                        }
                    }

                    var image = new TextImageGenerator.TextImage();
                    MemoryStream memory1 = new MemoryStream();

                    // Glyphs are drawn 100 pixels tall. The asterisks wrapped around the code are
                    // the Code 39 start and stop characters that let a scanner find the code's
                    // edges.
                    System.Drawing.Font barcodeFont = new System.Drawing.Font("Free 3 of 9", 100.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
                    image.Font = barcodeFont;
                    image.Text = "*" + code + "*";
                    image.FontColor = System.Drawing.Color.Black;

                    using (var generatedBmp = image.GenerateBMP())
                        generatedBmp.Save(memory1, System.Drawing.Imaging.ImageFormat.Jpeg);
                                       
                    // Rewinding lets Image.FromStream read from the start. memory1 must stay open
                    // until barcodeImage is disposed, because GDI+ reads stream-based images
                    // lazily.
                    memory1.Seek(0, SeekOrigin.Begin);
                    
                    System.Drawing.Image barcodeImage = System.Drawing.Image.FromStream(memory1);
                    // Clamping to the rendered size means the image is only shrunk, never
                    // enlarged. For example, a request for width 400 against a 320 pixel rendering
                    // yields 320.
                    img_width = Math.Min(img_width, barcodeImage.Width);
                    img_heigth = Math.Min(img_heigth, barcodeImage.Height);

                    Bitmap resizedbmp = new Bitmap(barcodeImage, img_width, img_heigth);

                    MemoryStream memory2 = new MemoryStream();

                    resizedbmp.Save(memory2, System.Drawing.Imaging.ImageFormat.Jpeg);
                
                    context.Response.ContentType = "image/jpg";
    
                    context.Response.BinaryWrite(memory2.ToArray());

                    resizedbmp.Dispose();
                    barcodeImage.Dispose();
                    memory2.Dispose();
                    memory1.Dispose();
                    barcodeFont.Dispose();
                }

            }
            catch (Exception)
            {
                throw;
            }
            
        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
