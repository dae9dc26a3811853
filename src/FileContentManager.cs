using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    /// <summary>
    /// Loads content from plain files: Content/NAME.png as a Texture2D and Content/NAME.wav as a
    /// SoundEffect. MonoGame's content builder (MGCB) cannot build .xnb files on this project's
    /// machines (its audio tools are not served and it has no arm64 natives), so the game reads
    /// the files themselves.
    /// </summary>
    class FileContentManager : ContentManager
    {
        public FileContentManager(IServiceProvider serviceProvider, string rootDirectory)
            : base(serviceProvider, rootDirectory)
        {
        }

        public override T Load<T>(string assetName)
        {
            assetName = assetName.Replace('\\', '/');
            object asset;
            if (LoadedAssets.TryGetValue(assetName, out asset))
                return (T)asset;

            bool isSound = typeof(T) == typeof(SoundEffect);
            using (Stream stream = TitleContainer.OpenStream(Path.Combine(RootDirectory, assetName + (isSound ? ".wav" : ".png"))))
            {
                if (isSound)
                    asset = SoundEffect.FromStream(stream);
                else
                    asset = Texture2D.FromStream(((IGraphicsDeviceService)ServiceProvider.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice, stream);
            }
            LoadedAssets[assetName] = asset;
            return (T)asset;
        }
    }
}
