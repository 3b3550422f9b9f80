namespace tk2dRuntime
{
    // Implemented by objects that must be rebuilt when a sprite collection changes
    public interface ISpriteCollectionForceBuild
    {
        bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
        void ForceBuild();
    }
}
