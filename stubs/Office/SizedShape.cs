// Part of the Office stand-in: the size of a picture as the hosts keep it, shared by the
// stand-ins' shapes. With the aspect ratio locked, setting one side scales the other with it.
using Microsoft.Office.Core;

namespace OfficeStandIn
{
    public abstract class SizedShape
    {
        private float width;
        private float height;

        protected SizedShape(float width, float height)
        {
            OriginalWidth = this.width = width;
            OriginalHeight = this.height = height;
        }

        public float OriginalWidth { get; }
        public float OriginalHeight { get; }
        public MsoTriState LockAspectRatio { get; set; } = MsoTriState.msoFalse;

        public float Width
        {
            get { return width; }
            set
            {
                if (LockAspectRatio == MsoTriState.msoTrue && width > 0)
                {
                    height = height * value / width;
                }
                width = value;
            }
        }

        public float Height
        {
            get { return height; }
            set
            {
                if (LockAspectRatio == MsoTriState.msoTrue && height > 0)
                {
                    width = width * value / height;
                }
                height = value;
            }
        }
    }
}
