/*
 * Base class of the fixed-area renderers: keeps the control object a renderer draws and gives
 * overridable Update and Draw, as declared by BaseRenderer.
 */
using System;

using System.Drawing;

namespace Garvoro.FixedAreaCtrls.Base
{
    public class FixedAreaBase : BaseRenderer
    {
        private object mControl;

        public FixedAreaBase()
        {
            mControl = null;
        }

        /// <summary>
        /// The control this renderer draws; a derived renderer casts it to its own control type.
        /// </summary>
        public object Control
        {
            get { return mControl; }
            set { mControl = value; }
        }

        /// <summary>
        /// Recomputes the layout from the control; a derived renderer overrides it.
        /// </summary>
        public virtual bool Update()
        {
            return true;
        }

        /// <summary>
        /// Paints the control on Gr; a derived renderer overrides it.
        /// </summary>
        public virtual void Draw(Graphics Gr)
        {
        }

        public virtual void Dispose()
        {
            mControl = null;
        }
    }
}
