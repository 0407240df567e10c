/*
 * Turns a System.Drawing image into BMP-encoded bytes, and turns such bytes back into an image.
 */
using System;
using System.Linq;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;


public class ImageConverter
{
    public ImageConverter()
    {

    }
    // Convert an Image to a byte[]
    public  byte[] imageToByteArray(System.Drawing.Image imageIn)
    {
        // Always encodes as BMP, whatever the source format; any failure in Save, including a null
        // image, returns null instead of throwing, so callers must check for null.
        MemoryStream ms = new MemoryStream();
        try
        {
            // Save the image in the MemoryStream
            imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
            return ms.ToArray();
        }
        catch
        {
            return null;
        }
    }

    // Convert a byte[] to an Image
    public System.Drawing.Image byteArrayToImage(byte[] byteArrayIn)
    {  
        // The stream is left open because Image.FromStream needs it while the image is in use;
        // bytes that are not a valid image make FromStream throw ArgumentException.
        MemoryStream ms = new MemoryStream(byteArrayIn);
        System.Drawing.Image returnImage = System.Drawing.Image.FromStream(ms);
        return returnImage;
    }
}
