/*
 * Declares a renderer bound to a control object that can update and draw itself.
 */
using System;

using System.Drawing;

namespace Garvoro.FixedAreaCtrls.Base
{
    public interface BaseRenderer : IDisposable
    {
        object Control
        {
            get;
            set;
        }
        bool Update();
        void Draw(Graphics Gr);
    }
}
