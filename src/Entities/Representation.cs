/*
 * Draws a given entity and reports its collision rectangle; RepresentationEntity hands both jobs
 * to one of these.
 */
using SFML.Graphics;

namespace Swapswatch.Main.Entities
{
    public abstract class Representation
    {        
        public abstract void Draw(Entity entity, RenderTarget renderTarget);

        public abstract FloatRect Rect
        {
            get;
        }
    }
}
