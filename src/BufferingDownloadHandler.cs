/*
 * Collects streamed download bytes into one byte array and reads the finished payload in one of
 * two ways. A payload under ten bytes is parsed as a file size written in decimal digits. Any
 * longer payload is loaded as an asset bundle, but only when its length equals that size.
 * ReceiveContentLength runs first and allocates the array if none was assigned. ReceiveData then
 * copies each chunk at StartPos and moves StartPos forward. CompleteContent reads the result.
 * GetData returns null, so the bytes can only be reached through DownloadBuffer.
 */
using System;
using AssetBundles;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

/// <summary>
/// Needed in order to be able to access the raw data of a downloaded file
/// </summary>
public class BufferingDownloadHandler : DownloadHandlerScript
{
    #region .: Variables :.

        /// <summary>
        /// Set only through DownloadBuffer or allocated in ReceiveContentLength. The array given to
        /// the second constructor goes to the base class, not to this field.
        /// </summary>
        byte[] _buffer;
        /// <summary>
        /// Write offset into _buffer, equal to the bytes stored so far. For example, chunks of 4096
        /// and 1000 bytes leave it at 5096.
        /// </summary>
        ulong _startPos;

    #endregion

    #region .: Methods :.

        /// <summary>
        /// Needed in order to acces the raw data of a downloaded file
        /// </summary>
        public BufferingDownloadHandler() : base() { }

        /// <summary>
        /// Needed in order to acces the raw data of a downloaded file
        /// </summary>
        public BufferingDownloadHandler(byte[] buffer) : base(buffer) { }

        public byte[] DownloadBuffer{get{ return _buffer; } set { _buffer = value; }}

        public ulong StartPos{get{ return _startPos; } set {_startPos = value;}}

        public AssetBundle DownloadedAssetBundle{get;set;}

        public int ContentLength{get;private set;}

        public string DownloadKey{get;set;}

        public bool FileSizeReceived{get;set;}

        public int FileSize{get;set;}

        public int TotalDownloadedBytes{get;set;}
    
        protected override byte[] GetData() { return null; }

        /// <summary>
        /// Called when a chunk of data has been received from the network
        /// </summary>
        /// <param name="downloadedBytes">The received data</param>
        /// <param name="dataLength">The length of the data received</param>
        protected override bool ReceiveData(byte[] downloadedBytes, int dataLength)
        {
            // Returning false from ReceiveData makes Unity stop the transfer, so every rejection
            // below aborts the download.
            if (downloadedBytes == null || downloadedBytes.Length < 1)
                return false;

            if (_buffer == null || dataLength < 0 || dataLength > downloadedBytes.Length)
                return false;

            // Checked in ulong without adding, so nothing wraps. For example, with a 100-byte
            // buffer, start 90 and a 20-byte chunk, 20 > 100 - 90 and the chunk is rejected.
            if (_startPos > (ulong)_buffer.Length || (ulong)dataLength > (ulong)_buffer.Length - _startPos)
                return false;

            // The int cast stays in range because the check above keeps _startPos at or below the
            // buffer length.
            Buffer.BlockCopy(downloadedBytes, 0, _buffer, (int)_startPos, dataLength);
            _startPos += (ulong)dataLength;

            TotalDownloadedBytes += dataLength;
            return true;
        }

        protected override void CompleteContent()
        {
            Debug.Log("###### Download Complete! " + DownloadKey);

            // A short payload is read as the size sent as text, one char per byte. For example,
            // the bytes '5','1','2' give FileSize 512. Convert.ToInt32 throws on text that is not
            // a number.
            if (_buffer.Length < 10)
            {   
                string nFile = string.Empty;
                foreach(byte nByte in _buffer)
                {
                    nFile+=Convert.ToChar(nByte);
                }
                Debug.Log("File Size got : " + nFile);
                FileSize = Convert.ToInt32(nFile);
                FileSizeReceived = true;
                return;
            }

            // The bundle is loaded only when the bytes written equal FileSize; otherwise
            // DownloadedAssetBundle stays as it was.
            if((long)_startPos == FileSize)
                DownloadedAssetBundle = AssetBundle.LoadFromMemory(_buffer);
        }

        /// <summary>
        /// Called when the Content-Length header has been received from the server
        /// </summary>
        /// <param name="contentLength">The length of the content that is going to be downloaded</param>
        protected override void ReceiveContentLength(int contentLength)
        {
            Debug.Log("###### ReceiveContentLength : " + contentLength);

            ContentLength = contentLength;
            // Allocates only when no buffer was assigned, so a preassigned DownloadBuffer keeps
            // its own size.
            if (_buffer == null)
            {
                _buffer = new byte[contentLength];
                _startPos = 0;
            }

            // Content over ten bytes marks this key as a real download rather than a size reply,
            // in line with the ten-byte split in CompleteContent.
            if (DownloadKey != null && AssetBundleManager.IsFirstDownload != null && contentLength > 10 && AssetBundleManager.IsFirstDownload.ContainsKey(DownloadKey))
                AssetBundleManager.IsFirstDownload[DownloadKey] = true;
        }

    #endregion
}
