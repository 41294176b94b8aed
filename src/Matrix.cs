/*
 * Keeps build pieces in a jagged 3D array indexed as [x][z][y], with constructors that rebuild the
 * grid from save data by loading prefabs from Resources and putting their components into cells.
 * Adding a piece works relative to a root item already in the grid: ExpandMatrixWithElement finds
 * the root's cell, lets ExpandMatrix grow the array when the target cell falls outside it, then
 * writes the new item into one cell per unit of its height. Cell lookups go through
 * Extensions.FindPositions, whose Vector3 results are read with x, z, y as the three array
 * indices. Removing an element nulls every cell that holds it.
 */
using System;
using System.Collections.Generic;
using GALMEZA;
using GALMEZA.Game.SaveLoadModule;
using UnityEngine;

//3D Neo Matrix Class

[System.Serializable]
public class Matrix<T> : UnityEngine.Object where T : MonoBehaviour
{
    public int Id;
    public T[][][] Elements;
    public Quaternion MatrixRotation;

    /// <summary>
    /// Starts as a single empty cell (1 x 1 x 1, holding null).
    /// </summary>
    public Matrix()
    {
        Elements = CreateMatrix(1, 1, 1);
    }

    /// <summary>
    /// Starts as a 1 x 1 x 1 grid whose only cell holds item.
    /// </summary>
    public Matrix(int id, T item, Quaternion matrixRotation)
    {
        Id = id;
        Elements = CreateMatrix( 1, 1, 1);
        Elements = FillMatrixWithElement(item, Elements);
        MatrixRotation = matrixRotation;
    }

    public Matrix(SerializableMatrix sm)
    {
        UnityEngine.Debug.Log("[Matrix] -> Creating new. matrixID: " + sm.matrixID);
        // With id 0 the constructor returns before Elements is assigned, so Elements stays null.
        if (sm.matrixID == 0) return;
        Id = sm.matrixID;
        // The size comes from the first x slice and its first z row, so the saved arrays are read
        // as rectangular.
        Elements = CreateMatrix(sm.PlaceItemsMatrix.Length,
            sm.PlaceItemsMatrix[0].Length,
            sm.PlaceItemsMatrix[0][0].Length);

        for (int x = 0; x < sm.PlaceItemsMatrix.Length; x++)
        {
            for (int z = 0; z < sm.PlaceItemsMatrix[x].Length; z++)
            {
                for (int y = 0; y < sm.PlaceItemsMatrix[x][z].Length; y++)
                {
                    // Cells with no saved item id are skipped and stay null.
                    if (string.IsNullOrEmpty(sm.itemID[x][z][y]))
                    {
                        continue;
                    }

                    UnityEngine.GameObject go = UnityEngine.Object.Instantiate(Resources.Load("BuildPrimitives/" + DataBaseManager.GetResourcesPath(sm.itemID[x][z][y]))) as UnityEngine.GameObject;
                    go.transform.position = sm.PlaceItemsMatrix[x][z][y];
                    go.transform.rotation = sm.rotation[x][z][y];
                    IMatrixPart cube = go.GetComponent<IMatrixPart>();
                    // The cell gets the component cast with as T, so it holds null when the
                    // component is not a T.
                    Elements[x][z][y] = cube as T;
                    cube.MatrixId = sm.matrixID;
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the grid from a pivot that gives its size and rotation plus a flat list of records,
    /// each placed at its own ParsedMatrixPosition.
    /// </summary>
    public Matrix(SaveLoadMatrix.MatrixPivot pivot, SaveLoadMatrix.MatrixData[] sm, int MatrixId)
    {
        UnityEngine.Debug.Log("[Matrix] -> Creating new. matrixID: " + MatrixId);
        if (MatrixId == 0) return;
        Id = MatrixId;
        MatrixRotation = Quaternion.Euler(pivot.eulerRotation);
        // MatrixSize is read in x, z, y order to match the indices, and the casts truncate, so a
        // size of 2.9 becomes 2.
        Elements = CreateMatrix(
            (int)pivot.MatrixSize.x,
            (int)pivot.MatrixSize.z,
            (int)(pivot.MatrixSize.y));

        for (int i = 0; i < sm.Length; i++)
        {
            if (string.IsNullOrEmpty(sm[i].ObjectId))
            {
                continue;
            }

            UnityEngine.Object prefab = Resources.Load("BuildPrimitives/" + DataBaseManager.GetResourcesPath(sm[i].ObjectId));
            if (prefab == null)
            {
                UnityEngine.Debug.Log("[MATRIX] Try to spawn Null |" + sm[i].ObjectId + "|");
            }
            else
            {
                UnityEngine.GameObject go = Instantiate(prefab) as UnityEngine.GameObject;
                go.transform.position = sm[i].parsedPosition;
                go.transform.rotation = Quaternion.Euler(sm[i].eulerRotation);
                BuildObject cube = go.GetComponent<BuildObject>();
                // Placed without registering for saving again (add false).
                cube.Place(null, false);
                // Restores the saved handler id, so the instance keeps the id it was saved under.
                if (cube.InstanceSave)
                {
                    cube.InstanceSave.HandlerId = sm[i].InstanceId;
                }
                UnityEngine.Debug.Log(sm[i].ParsedMatrixPosition.ToString("G") + "   " + pivot.MatrixSize.ToString("G"));
                // A tall piece is saved from its bottom cell and fills one cell per unit of height.
                for (int h = 0; h < cube.Size.y; h++)
                    Elements[
                        (int)sm[i].ParsedMatrixPosition.x][
                        (int)sm[i].ParsedMatrixPosition.z][
                        (int)sm[i].ParsedMatrixPosition.y + h] = cube as T;
                
                MatrixManager.DeactivateCombinesNearby(this as Matrix<BuildObject>, cube, sm[i].ParsedMatrixPosition);

                cube.MatrixId = MatrixId;
            }                
        }

        // A second pass runs once every record has been placed, so each filled cell is processed
        // again with the whole grid present, including neighbours placed after it.
        BuildObject[][][] pieces = this.Elements as BuildObject[][][];
        for (int x = 0; x < pieces.Length; x++)
        {
            var slice = pieces[x];
            for (int z = 0; z < slice.Length; z++)
            {
                for (int y = 0; y < slice[z].Length; y++)
                {
                    if (slice[z][y] != null)
                    {
                        // The array indices are turned back into an (x, y, z) position, so a tall
                        // piece is processed once for each cell it fills.
                        MatrixManager.DeactivateCombinesNearby(this as Matrix<BuildObject>, slice[z][y], new Vector3(x,y,z));
                    }
                    
                }
            }
        }

    }

    /// <summary>
    /// Allocates every inner array, so no row is null, and every cell starts as null.
    /// </summary>
    public T[][][] CreateMatrix(int newX, int newZ, int newY)
    {
        T[][][] tempCube = new T[newX][][];
        for (int i = 0; i < tempCube.Length; i++)
        {
            tempCube[i] = new T[newZ][];
            for (int j = 0; j < tempCube[i].Length; j++)
            {
                tempCube[i][j] = new T[newY];
            }
        }

        return tempCube;
    }

    /// <summary>
    /// Puts the same element reference into every cell and returns the same array it was given.
    /// </summary>
    public static T[][][] FillMatrixWithElement(T element, T[][][] matrix)
    {
        for (int i = 0; i < matrix.Length; i++)
        {
            for (int j = 0; j < matrix[i].Length; j++)
            {
                for (int k = 0; k < matrix[i][j].Length; k++)
                {
                    matrix[i][j][k] = element;
                }
            }
        }

        return matrix;
    }

    /// <summary>
    /// Grows the grid only when the target cell (root's first cell plus the deltas) is out of
    /// range. Each axis then grows by the size of its delta. On negative axes the old contents
    /// shift forward by that size to free the low end. Example: 3 cells on x, root at x 0, xDelta
    /// -1 gives target -1, so x grows to 4, old cell 0 moves to 1, and the target becomes cell 0.
    /// </summary>
    public void ExpandMatrix(int xDelta, int yDelta, int zDelta, T rootItem)
    {
        Vector3 point = Extensions.FindPositions(Elements, rootItem)[0];

        int finalX = (int) point.x + xDelta;
        int finalZ = (int) point.z + zDelta;
        int finalY = (int) point.y + yDelta;

        // A target inside the grid leaves Elements unchanged.
        if (CheckOutOfRange(finalX, finalY, finalZ, Elements))
        {
            int newX = Elements.Length + Mathf.Abs(xDelta);
            int newZ = Elements[0].Length + Mathf.Abs(zDelta);
            int newY = Elements[0][0].Length + Mathf.Abs(yDelta);
            T[][][] expanded = this.CreateMatrix(newX, newZ, newY);

            //смещение
            int _x = 0;
            //смещение назад
            if (xDelta < 0)
            {
                // For a negative delta this equals its absolute value, e.g. -2 gives 2.
                _x = xDelta * Math.Sign(xDelta);
            }

            //смещение
            int _z = 0;
            //смещение назад
            if (zDelta < 0)
            {
                _z = zDelta * Math.Sign(zDelta);
            }

            int _y = 0;
            if (yDelta < 0)
            {
                _y = yDelta * Math.Sign(yDelta);
            }

            for (int i = 0; i < Elements.Length; i++)
            {
                for (int j = 0; j < Elements[i].Length; j++)
                {
                    for (int k = 0; k < Elements[i][j].Length; k++)
                    {
                        expanded[i + _x][j + _z][k + _y] = Elements[i][j][k];
                    }
                }
            }

            Elements = expanded;
        }
    }

    /// <summary>
    /// The bounds come from the first slice and its first row, and the arguments run x, y, z while
    /// the array is indexed x, z, y.
    /// </summary>
    public static bool CheckOutOfRange(int x, int y, int z, T[][][] matrix)
    {
        if (x < 0 || z < 0 || y < 0)
        {
            return true;
        }

        if (matrix.Length - 1 < x)
        {
            return true;
        }

        if (matrix[0].Length - 1 < z)
        {
            return true;
        }

        if (matrix[0][0].Length - 1 < y)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Adds newItem at the root's cell plus the deltas. The height comes from BuildObject.Size.y
    /// and is 0 for any other item.
    /// </summary>
    public void ExpandMatrixWithElement(int xDelta, int yDelta, int zDelta, T newItem, T rootItem)
    {
        if (zDelta == 0 && xDelta == 0 && yDelta == 0)
        {
            throw new Exception("No delta");
        }


        Vector3 itemSize = Vector3.zero;

        BuildObject item = newItem as BuildObject;
        if (item)
        {
            itemSize = item.Size;
        }

        //floor 1
        ExpandMatrix(xDelta, yDelta + (int) (Mathf.Clamp(itemSize.y - 1, 0, itemSize.y - 1)), zDelta, rootItem);

        // The root is looked up again because the expansion may have shifted every cell.
        Vector3 point = Extensions.FindPositions(Elements, rootItem)[0];

        int finalX = (int)point.x + xDelta;
        int finalY = (int)point.y + yDelta;
        int finalZ = (int)point.z + zDelta;

        UnityEngine.Debug.Log(string.Format("finalX _ {0}; finalJ _ {1}; finalZ _ {2}", finalX, finalY, finalZ));

        // Every cell of the item's height (the bottom one at least) is checked for an existing
        // item before any is written.
        for (int i = 0; i == 0 || i < itemSize.y; i++)
            if (Elements[Mathf.Abs(finalX)][Mathf.Abs(finalZ)][Mathf.Abs(finalY) + i] != null)
            {
                MatrixManager.Instance.PrintMatrix<T>(Elements);
                UnityEngine.Debug.Log(string.Format("Final Pos [{0} {1} {2}]", Mathf.Abs(finalX), Mathf.Abs(finalY), Mathf.Abs(finalZ)));
                // Throws after logging the grid, so an occupied target is never overwritten.
                throw new Exception("Try to change existing");
            }

        // Writes newItem upward from the target cell, one cell per unit of height.
        for (int i = 0; i < itemSize.y; i++)
        {
            Elements[Mathf.Abs(finalX)][Mathf.Abs(finalZ)][Mathf.Abs(finalY) + i] = newItem;
        }
    }

    /// <summary>
    /// Clears every cell that holds element, so a tall piece leaves all its cells. The grid is not
    /// resized.
    /// </summary>
    public void RemoveElement(T element)
    {
        List<Vector3> points = Extensions.FindPositions(Elements, element);

        for (int i = 0; i < points.Count; i++)
        {
            Elements[(int) points[i].x][(int) points[i].z][(int) points[i].y] = null;
        }
    }

    /// <summary>
    /// Logs one line per x slice, listing every z, y cell's world position in turn, or NULL for an
    /// empty cell.
    /// </summary>
    public void OutPut(T[][][] matrix)
    {
        for (int i = 0; i < matrix.Length; i++)
        {
            string output = i.ToString();
            for (int j = 0; j < matrix[i].Length; j++)
            {
                for (int k = 0; k < matrix[i][j].Length; k++)
                {
                    output += "\t\t" + (Extensions.GetElement(matrix, i, j, k) != null
                                ? matrix[i][j][k].transform.position.ToString()
                                : "NULL");
                }
            }

            UnityEngine.Debug.Log(output);
        }
    }

    public override string ToString()
    {
        // Elements is formatted with the array's ToString, which gives its type name, not its
        // contents.
        return string.Format("Id: {0} , Elements: {1} ", Id, Elements);
    }
}
