/*
 * Stores building grids as rows of two database tables and offers generic XML file helpers.
 * MatrixManager.Save builds MatrixData rows, one per placed piece, and MatrixPivot rows, one per
 * grid, and passes them to Save, which rewrites each table through DataBaseManager.GameDataBase;
 * MatrixManager.Loading reads the same row types back. Vectors are kept as strings and parsed
 * lazily into cached Vector3 values.
 */
using System;
using System.Collections.Generic;
using GALMEZA.Patterns;
using SQLite4Unity3d;
using UnityEngine;

public static class SaveLoadMatrix
{
    private static readonly string filename = "matrix.txt";

    /// <summary>
    /// Equals compares references, since MatrixData defines no == operator, so two separate rows
    /// with identical values are not equal. The hash concatenates ObjectId and MatrixId into a
    /// string, so "Wall" with 3 hashes as "Wall3".
    /// </summary>
    public class SameMatrix : IEqualityComparer<MatrixData>
    {
        public bool Equals(MatrixData b1, MatrixData b2)
        {
           return b1 == b2;
        }

        public int GetHashCode(MatrixData bx)
        {
            return (bx.ObjectId + bx.MatrixId).GetHashCode();
        }
    }

    private static string fullPath => $"Assets/StreamingAssets/{filename}";

    public static void Save(List<SerializableMatrix> serialMatrix)
    {
    }
    
    /// <summary>
    /// Each list goes to Rewrite only when it is non-empty; an empty one is skipped with an error
    /// log, and the data and pivot tables are handled independently of each other.
    /// </summary>
    public static void Save(List<MatrixData> data, MatrixPivot[] pivots)
    {
        if (data.Count > 0)
        {
            DataBaseManager.GameDataBase.Rewrite(data);
        }
        else
        {
            Debug.LogError("[SaveLoadMatrix] Try to save NULL");
        }

        if (pivots.Length > 0)
        {
            DataBaseManager.GameDataBase.Rewrite(pivots);
        }
        else
        {
            Debug.LogError("[SaveLoadMatrix] Try to save NULL");
        }
    }
    /// <summary>
    /// Serializes with XmlSerializer into a StreamWriter; with append true the new document is
    /// added after whatever the file already holds. The writer is closed in finally, and any
    /// exception still reaches the caller.
    /// </summary>
    public static void WriteToXmlFile<T>(string filePath, T objectToWrite, bool append = false) where T : new()
    {
        System.IO.TextWriter writer = null;
        try
        {
            var serializer = new System.Xml.Serialization.XmlSerializer (typeof(T));
            writer = new System.IO.StreamWriter(filePath, append);
            serializer.Serialize(writer, objectToWrite);
        }
        finally
        {
            if (writer != null)
                writer.Close();
        }
    }
    /// <summary>
    /// Reads with DTD processing prohibited and no XmlResolver, so document type declarations are
    /// rejected and external references are not fetched. Any exception, such as a missing file or
    /// malformed XML, is caught and a fresh new T() is returned, so a caller cannot tell a failed
    /// read from an empty object.
    /// </summary>
    public static T ReadFromXmlFile<T>(string filePath) where T : new()
    {
        System.IO.TextReader reader = null;
        try
        {
            var serializer = new System.Xml.Serialization.XmlSerializer (typeof(T));
            reader = new System.IO.StreamReader(filePath);
            var settings = new System.Xml.XmlReaderSettings
            {
                DtdProcessing = System.Xml.DtdProcessing.Prohibit,
                XmlResolver = null
            };
            using (var xmlReader = System.Xml.XmlReader.Create(reader, settings))
            {
                return (T)serializer.Deserialize(xmlReader);
            }
        }
        catch (Exception)
        {
            return new T();
        }
        finally
        {
            if (reader != null)
                reader.Close();
        }
    }

    /// <summary>
    /// One saved piece: its prefab name, owning grid id, InstanceSave handler id and its world and
    /// grid placement, with every vector held as a string.
    /// </summary>
    public class MatrixData
    {
        private Vector3 _cachedSize;
        private Vector3 _matrixPosition;
        private Vector3 _eulerRotation;
        private Vector3 _parsedPosition;
        
        /// <summary>
        /// Leaves InstanceId at 0 and sets every string to empty rather than null.
        /// </summary>
        public MatrixData()
        {
            ObjectId = string.Empty;
            MatrixId = 0;
            Rotation = string.Empty;
            Position = string.Empty;
            Size = string.Empty;
            MatrixPosition = string.Empty;

        }
        public MatrixData(int MatrixId, string ObjectId, Vector3 Position, Vector3 EulerRotation, string Size, string MatrixPosition, int InstanceId)
        {
            this.ObjectId = ObjectId;
            this.MatrixId = MatrixId;
            this.InstanceId = InstanceId;
            // Rotation and position keep three decimals; for example (1.5, 0, 2) becomes "(1.500,
            // 0.000, 2.000)".
            this.Rotation = EulerRotation.ToString("F3");
            this.Position = Position.ToString("F3");
            this.Size = Size.ToString();
            this.MatrixPosition = MatrixPosition;
        }

        /// <summary>
        /// Prefab name
        /// </summary>
        public string ObjectId { get; set; }
        
        /// <summary>
        /// Matrix Instance Id
        /// </summary>
        public int MatrixId { get; set; }
        
        /// <summary>
        /// BuildObject Instance Id in Game Scene
        /// </summary>
        public int InstanceId { get; set; }

        /// <summary>
        /// Full matrix sizes
        /// </summary>
        public string Size { get; private set; }
        /// <summary>
        /// Parsed matrix sizes
        /// </summary>
        public Vector3 MatrixSize => _cachedSize == Vector3.zero ? _cachedSize = Size.ToVector(new Vector3(0, 0, 0)) : _cachedSize;

        /// <summary>
        /// Index positions in matrix
        /// </summary>
        public string MatrixPosition { get; private set; }
        
        /// <summary>
        /// Parsed Index positions in matrix
        /// </summary>
        public Vector3 ParsedMatrixPosition => _matrixPosition == Vector3.zero ? _matrixPosition = MatrixPosition.ToVector(new Vector3(0, 0, 0)) : _matrixPosition;

        /// <summary>
        /// Element rotation
        /// </summary>
        public string Rotation { get; private set; }
        /// <summary>
        /// Parsed on first read and cached, with Vector3.zero meaning not parsed yet, so a stored
        /// rotation of (0,0,0) is parsed again on every read and still returns zero.
        /// </summary>
        public Vector3 eulerRotation =>
            _eulerRotation == Vector3.zero ? _eulerRotation = Rotation.ToVector(new Vector3(0, 0, 0)) : _eulerRotation;

        /// <summary>
        /// Element position
        /// </summary>
        public string Position { get; private set; }
        /// <summary>
        /// Same lazy parse as eulerRotation; a position at the world origin is parsed again on each
        /// read.
        /// </summary>
        public Vector3 parsedPosition => _parsedPosition == Vector3.zero ? _parsedPosition = Position.ToVector(new Vector3(0, 0, 0)) : _parsedPosition;
    }
    
    /// <summary>
    /// One row per grid: MatrixId is the primary key, so each grid id appears once, next to the
    /// grid's rotation and outer sizes.
    /// </summary>
    public class MatrixPivot
    {
        private Vector3 _cachedSize;
        private Vector3 _eulerRotation;

        public MatrixPivot()
        {
            MatrixId = 0;
            Rotation = string.Empty;
            Size = string.Empty;
        }

        public MatrixPivot( int MatrixId, Vector3 EulerRotation, string Size)
        {
            this.MatrixId = MatrixId;
            // Rotation uses the same three-decimal format as MatrixData.
            this.Rotation = EulerRotation.ToString("F3");
            this.Size = Size;
        }

        [PrimaryKey] public int MatrixId { get; set; }

        /// <summary>
        /// Full matrix sizes
        /// </summary>
        public string Size { get; private set; }
        /// <summary>
        /// Parsed matrix sizes
        /// </summary>
        public Vector3 MatrixSize => _cachedSize == Vector3.zero ? _cachedSize = Size.ToVector(new Vector3(0, 0, 0)) : _cachedSize;

        /// <summary>
        /// Matrix rotation
        /// </summary>
        public string Rotation { get; private set; }
        /// <summary>
        /// Parsed lazily like MatrixData.eulerRotation, including the repeated parse when the
        /// rotation is zero.
        /// </summary>
        public Vector3 eulerRotation =>
            _eulerRotation == Vector3.zero ? _eulerRotation = Rotation.ToVector(new Vector3(0, 0, 0)) : _eulerRotation;
        
        
    }
}
