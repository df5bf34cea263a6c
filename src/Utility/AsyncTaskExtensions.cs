/*
 * Declares callbacks that receive a downloaded stream or a bitmap, and an interface for background
 * work that can be cancelled and signals when it finishes.
 */
using System;
namespace VelvoLio.Utility
{
    public delegate void GetDataStreamCallback(System.IO.Stream stream);
    public delegate void GetPicCallback(System.Windows.Media.Imaging.BitmapSource bimage);
    internal interface IRevocable
    {
        void RevokeAsync();
        event Action ProcessCompleted;
    }
}
