/*
 * Serves a stored image by id, redrawn at the display width and height recorded with it. The
 * record is fetched through the main URL and decoded. It is written as PNG when its file name ends
 * in PNG, otherwise as JPEG. Any failure becomes a text message in the response instead of an
 * exception.
 */
using System;
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using JalveTix.Library.Interfase;
using JalveTix.Library.Result;

namespace VALREVEX.Handler
{
    public class ImageFramework : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.Clear();
            context.Response.ContentType = "image/jpeg";

            try
            {
                // QueryString lookups ignore case, so ImgId and imgId name the same key. A
                // non-numeric id makes Convert.ToInt32 throw and ends in the message below. An id
                // of zero or less leaves the body empty.
                if (context.Request.QueryString["ImgId"] != null)
                {
                    int objImageId = Convert.ToInt32(context.Request.QueryString["imgId"]);
                    if (objImageId > 0)
                    {

                        // The record carries the raw bytes, the file name and the display size
                        // used below, and its third argument is passed empty.
                        ObjectImage _objectInfo = EMail.GetImage(ACFClass.Util.MainURL(), objImageId, "");

                        System.IO.MemoryStream ms = new System.IO.MemoryStream(_objectInfo.ImageResult.aImageBytes, false);

                        bool loadedValue = ms != null;

                        System.IO.MemoryStream outStream = new System.IO.MemoryStream();
                        if (loadedValue)
                        {

                            System.Drawing.Image originalImage = System.Drawing.Image.FromStream(ms);


                            // ToUpper makes the extension test case-insensitive, so both photo.png
                            // and PHOTO.PNG keep PNG output and the image/png content type.
                            if (_objectInfo.ImageResult.ObjectFileName.ToUpper().EndsWith("PNG"))
                            {
                                // This Bitmap constructor scales the original to exactly
                                // DisplayWidth by DisplayHigh, so the aspect ratio changes if
                                // those values differ from the source's.
                                Bitmap _img = new System.Drawing.Bitmap(originalImage, _objectInfo.ImageResult.DisplayWidth, _objectInfo.ImageResult.DisplayHigh);
                                _img.Save(outStream, System.Drawing.Imaging.ImageFormat.Png);
                                _img.Dispose();
                                context.Response.ContentType = "image/png";
                            }
                            else
                            {
                                Bitmap _img = new System.Drawing.Bitmap(originalImage, _objectInfo.ImageResult.DisplayWidth, _objectInfo.ImageResult.DisplayHigh);
                                _img.Save(outStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                                _img.Dispose();
                                context.Response.ContentType = "image/jpg";
                            }

                            context.Response.BinaryWrite(outStream.ToArray());
                            originalImage.Dispose();
                            ms.Dispose();
                            outStream.Dispose();
                        }
                    }
                }               
            }
            catch (Exception ex)
            {
                // The error text is written into the body after the image content type was already
                // set.
                context.Response.Output.Write("Unavailable Image" + ex.Message);
            }
            
        }


        #region IHttpHandler Members

        public bool IsReusable
        {
            get { return false; }
        }

        #endregion
    }
}
