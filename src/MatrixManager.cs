/*
 * Keeps every building grid as a Matrix<BuildObject> in MatrixList, keyed by the instance id of
 * the root piece that started it, and routes placement, removal and collapse through those grids.
 * NewElement either starts a new grid or grows the root's grid at a CarcassDot offset, then
 * switches off combine links with side neighbours. The delete methods take a piece out and call
 * MoveDependencies, which drops or destroys nearby pieces that IsStable rejects. Pieces find their
 * grid again through MatrixId, so that id must match a grid in MatrixList. Save and Loading are
 * hooked to SaveController events while the component is enabled; they flatten the grids into
 * database rows and rebuild them.
 */
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Patterns;
using GALMEZA.Game.SaveLoadModule;
using UnityEngine;

public class MatrixManager : Singleton<MatrixManager>
{
    public const int MATRIX_SIZE_Y = 3;
    public const int WORLD_SIZE_Y = 4;

    /// <summary>
    /// Grids are found by a linear scan on Id; if two entries ever share an Id, FindMatrixById
    /// returns the first.
    /// </summary>
    public List<Matrix<BuildObject>> MatrixList = new List<Matrix<BuildObject>>();

    public void NewMatrix(BuildData placeItem)
    {
        // The grid id is the root's Unity instance id, and it is also written into the root's
        // MatrixId so that later pieces placed against this root can find the grid. The grid's
        // orientation is copied from the root transform's rotation at this moment.
        Matrix<BuildObject> matrix = new Matrix<BuildObject>(placeItem.GetInstanceID(), placeItem, placeItem.transform.rotation);
        Debug.LogWarning("Crating New Matrix: " + placeItem.GetInstanceID());
        MatrixList.Add(matrix);
        placeItem.MatrixId = placeItem.GetInstanceID();
    }

    public Matrix<BuildObject> FindMatrixById(int id)
    {
        // Returns null when no grid has this id.
        return MatrixList.FirstOrDefault(matrix => matrix.Id == id);
    }
    
    /// <summary>
    /// Shared across calls: each Build call destroys the primitives made by the previous call
    /// before drawing, so only the latest grid is shown.
    /// </summary>
    private static readonly List<GameObject> debugPrimitives = new List<GameObject>(10);

    /// <summary>
    /// Draws a throwaway view of a grid with one Unity primitive per non-null cell, its shape
    /// picked by BuildType. Cells are spaced one world unit per index, with matrix[i][j][k] at (j,
    /// k, i), so the outer index runs along z and the innermost along y. Cells that are null or of
    /// type Null get nothing, and an unlisted type gets a cube plus a log line.
    /// </summary>
    public static void Build<T>(T[][][] matrix) where T : BuildObject
    {
        foreach (var go in debugPrimitives)
        {
            Object.Destroy(go);
        }

        // Object.Destroy only takes effect at the end of the frame; clearing now drops the old
        // references so the list tracks only the new primitives.
        debugPrimitives.Clear();

        for (int i = 0; i < matrix.Length; i++)
        {
            for (int j = 0; j < matrix[i].Length; j++)
            {
                for (int k = 0; k < matrix[i][j].Length; k++)
                {
                    GameObject primitive = null;
                    if (matrix[i][j][k] == null)
                        continue;
                    
                    switch (matrix[i][j][k].BuildType)
                    {
                        // A Null type gets no primitive either.
                        case BuildType.Null:                                                        continue;
                        case BuildType.Foundation: primitive = GameObject.CreatePrimitive(PrimitiveType.Cube);   break;
                        case BuildType.Floor:      primitive = GameObject.CreatePrimitive(PrimitiveType.Cube);   break;
                        case BuildType.Wall:       primitive = GameObject.CreatePrimitive(PrimitiveType.Sphere);break;
                        case BuildType.Stairs:     primitive = GameObject.CreatePrimitive(PrimitiveType.Quad);break;
                        case BuildType.Pole:       primitive = GameObject.CreatePrimitive(PrimitiveType.Cylinder);break;
                        case BuildType.Roof:       primitive = GameObject.CreatePrimitive(PrimitiveType.Cube);   break;
                        default:
                            primitive = GameObject.CreatePrimitive(PrimitiveType.Cube);
                            Debug.Log("Type not found.");
                            break;
                    }
                    
                    debugPrimitives.Add(primitive);
                    primitive.transform.position = new Vector3(j, k, i);
                }
            }
        }
    }

    /// <summary>
    /// Logs a grid for debugging. For each [i][j] it builds one tab-separated line from the first
    /// character of each cell's GameObject name, or "null" for an empty cell, framed by separator
    /// lines. A tall piece that fills several cells shows its letter in each of them.
    /// </summary>
    public void PrintMatrix<T>(T[][][] matrix) where T : MonoBehaviour
    {
        for (int i = 0; i < matrix.Length; i++)
        {
            string row = string.Empty;
            for (int j = 0; j < matrix[i].Length; j++)
            {
                for (int k = 0; k < matrix[i][j].Length; k++)
                {
                    if (matrix[i][j][k] != null)
                    {
                        row += matrix[i][j][k].name[0] + "\t";
                    }
                    else
                    {
                        row += "null\t";
                    }
                }

                Debug.Log("___________________________________");

                Debug.Log(row);
                Debug.Log("___________________________________");
                row = string.Empty;
            }
        }
    }

    /// <summary>
    /// Adds placeItem to rootItem's grid at the offset stored in dot. Without a dot or a root it
    /// instead starts a new grid when placeItem is a BuildData, or only logs an error otherwise,
    /// and in both of those cases it returns straight away.
    /// </summary>
    public void NewElement(BuildData rootItem, BuildObject placeItem, CarcassDot dot)
    {
        if(dot == null)
            Debug.LogError("CREATE NEW MATRIX! NO CarcassDot");
        if (dot == null || rootItem == null)
        {
            if (placeItem as BuildData)
            {
                Debug.LogError("CREATE NEW MATRIX! NO ROOT");
                NewMatrix(placeItem as BuildData);
            }
            else
            {
                Debug.LogError("CANT CREATE NEW MATRIX! NO DATA");
            }

            return;
        }

        // The offset is truncated to int per axis when passed on, so it must already hold whole
        // numbers; an x of 0.9 would become 0.
        var intPos = dot.MatrixLocalDelta;

        Debug.Log($"DELTA: {(dot != null ? dot.MatrixLocalDelta.ToString() : "NULL")}");

        // The piece takes the root's grid id and records the root as parent before the grid grows,
        // so its MatrixId names the grid it is placed into.
        placeItem.MatrixId = rootItem.MatrixId;
        placeItem.Parent = rootItem;
        Matrix<BuildObject> currentMatrix = FindMatrixById(rootItem.MatrixId);
        Debug.LogWarning($" currentMatrix {currentMatrix}");


        Debug.LogWarning("____________ INPUT_MATRIX ___________");
        PrintMatrix(currentMatrix.Elements);



        // Placing the piece and growing the arrays happen inside ExpandMatrixWithElement; the
        // piece's own cell is not computed here but found again afterwards by searching the grid.
        currentMatrix.ExpandMatrixWithElement((int) intPos.x, (int) intPos.y, (int) intPos.z, placeItem,
            rootItem);

        Debug.LogWarning("____________ Post_EXPANDED ___________");
        PrintMatrix(currentMatrix.Elements);

        // FindPositions can yield several cells for a tall piece and only the first is used; if
        // the piece is not found, the default (0,0,0) is passed.
        DeactivateCombines(currentMatrix, placeItem, currentMatrix.Elements.FindPositions(placeItem).FirstOrDefault());


        placeItem.MatrixId = rootItem.MatrixId;
    }

    /// <summary>
    /// Only takes the piece out of its grid; unlike DeleteElementWithDependencies it leaves
    /// neighbours where they are even if they lose support.
    /// </summary>
    public void DeleteElement(BuildObject placeItem)
    {
        Matrix<BuildObject> current_matrix = FindMatrixById(placeItem.MatrixId);
        current_matrix.RemoveElement(placeItem);
    }

    /// <summary>
    /// Removes a piece and lets what it held up fall. When no grid is given, the one named by the
    /// piece's MatrixId is used.
    /// </summary>
    public void DeleteElementWithDependencies(BuildObject buildObject,  Matrix<BuildObject> matrix = null)
    {
        if (matrix == null)
        {
            matrix = FindMatrixById(buildObject.MatrixId);
        }

        // The position is read before removal, because the piece can no longer be found in the
        // grid afterwards; for a tall piece it is the first cell found.
        var position = matrix.Elements
           .FindPositions(buildObject)
           .FirstOrDefault();
        
        matrix.RemoveElement(buildObject);

        // For a root piece (BuildData) its surroundings are settled by MoveDependencies; the piece
        // itself is no longer in the grid, so it is not dropped again. For other types the cast
        // gives null and MoveDependencies only logs an error.
        MoveDependencies(buildObject as BuildData,  position, matrix);
        
        // Only walls and poles return a list here; every other type gives null and the loop is
        // skipped.
        var dependencies = FindDependenciess(matrix, buildObject, position);
        //Используетя для перемещения всех смежных элементов
        if (dependencies != null)
        {
            Debug.LogWarning($"Build Object Dependencies {dependencies.Count}");
            foreach (var dependency in dependencies)
            {
                // Each dependency's cell is looked up again because earlier drops may already have
                // moved it; if it is no longer in the grid the default (0,0,0) is used.
                MoveDependencies(dependency,  matrix.Elements.FindPositions(dependency).FirstOrDefault(), matrix);
            }
        }
        
        PrintMatrix(matrix.Elements);
    }

    /// <summary>
    /// Settles the cells around a root piece, using the offsets from its own CarcassAsset. The
    /// first pass removes and destroys unstable non-root pieces. The second pass runs only after
    /// that, so the stability check for root pieces counts a grid without those removed pieces, and
    /// unstable roots are handed to MoveDependencies.
    /// </summary>
    public void DeleteDependencies(BuildData buildData, Vector3 buildDataMatrixPosition, Matrix<BuildObject> matrix = null)
    {
        if (buildData == null)
        {
            Debug.LogError($"Build Data Not Found");
            return;
        }
        if (matrix == null)
        {
            matrix = FindMatrixById(buildData.MatrixId);
        }

        foreach (var dot in buildData.CarcassAsset.Dots)
        {
            var checkPosition = buildDataMatrixPosition + dot.MatrixLocalDelta;

            var element = matrix.Elements.GetElement(checkPosition);
            
            if (element == null)
                continue;
            
            // Root pieces are skipped here and handled in the second pass.
            if(element as BuildData)
                continue;


            if (!IsStable(matrix, element, checkPosition))
            {
                matrix.RemoveElement(element);
                Destroy(element.gameObject);
            }
        }
        
        foreach (var dot in buildData.CarcassAsset.Dots)
        {
            var checkPosition = buildDataMatrixPosition + dot.MatrixLocalDelta;

            var element = matrix.Elements.GetElement(checkPosition);
            
            if (element == null)
                continue;
            
            var rootElement = element as BuildData;

            if (rootElement == null)
                continue;

            if (!IsStable(matrix, rootElement, checkPosition))
            {
                MoveDependencies(rootElement, checkPosition, matrix);
            }
        }
    }

    /// <summary>
    /// Returns true when the piece was unstable and was dealt with, either moved down or destroyed,
    /// and false when it is stable and left alone.
    /// </summary>
    public bool DropDownElement(Matrix<BuildObject> matrix, BuildObject buildData, Vector3 buildDataMatrixPosition)
    {
        if (!IsStable(matrix, buildData, buildDataMatrixPosition))
        {
            // The target is three grid cells lower, while the transform moves four world units
            // along its own up axis. Only the target's bottom cell is checked for being free.
            var checkPosition = buildDataMatrixPosition - Vector3.up * 3;

            var checkedBuildObj = matrix.Elements.GetElement(checkPosition);
            if (checkedBuildObj == null)
            {
                Debug.LogWarning($"Move {buildData.BuildType} To Free Position {checkPosition}");
                buildData.transform.position -= buildData.transform.up * 4f;
                matrix.RemoveElement(buildData);
                matrix.Elements.SetElement(buildData, checkPosition);
                // The piece is written into Size.y cells going up from the target, the first of
                // them a second time; for example Size.y 3 moving from (2,6,1) fills (2,3,1),
                // (2,4,1) and (2,5,1).
                for (int i = 0; i < buildData.Size.y; i++)
                {
                    matrix.Elements.SetElement(buildData, checkPosition + (Vector3.up * i));
                }
            }

            else
            {
                Debug.LogError("Position Isnt Free "+checkPosition);
                // With no free cell below, the piece is removed from the grid and its GameObject
                // destroyed.
                matrix.RemoveElement(buildData);
                Destroy(buildData.gameObject);
            }

            return true;
        }
        
        return false;
    }
    
    /// <summary>
    /// Drops the piece at buildDataMatrixPosition if it is unsupported, then drops its non-root
    /// neighbours, then recurses into root neighbours. Neighbour offsets come from
    /// BuildController.Instance.CarcassData and are the same for every piece, unlike
    /// DeleteDependencies, which uses the piece's own asset. The non-root pass ends before the root
    /// pass starts, so roots are looked up in the grid as it stands after those drops.
    /// </summary>
    public void MoveDependencies(BuildObject buildData, Vector3 buildDataMatrixPosition, Matrix<BuildObject> matrix, HashSet<BuildObject> visited = null)
    {
        if (buildData == null)
        {
            Debug.LogError($"Build Data Not Found");
            return;
        }
        if (matrix == null)
        {
            matrix = FindMatrixById(buildData.MatrixId);
        }
        // Each piece is handled once per call, so roots that see each other do not recurse forever.
        visited = visited ?? new HashSet<BuildObject>();
        if (!visited.Add(buildData)) return;
        
        // A piece already removed from the grid (the deleted one) is not dropped back into it.
        if (matrix.Elements.GetElement(buildDataMatrixPosition) == buildData)
            DropDownElement(matrix, buildData, buildDataMatrixPosition);
        
        foreach (var dot in BuildController.Instance.CarcassData.Dots)
        {
            var checkPosition = buildDataMatrixPosition + dot.MatrixLocalDelta;

            var element = matrix.Elements.GetElement(checkPosition);
            
            if (element == null)
                continue;
            
            if(element as BuildData)
                continue;
            
            // DropDownElement runs inside the log message, so the drop happens whenever this line
            // runs and its true or false result is printed.
            Debug.Log($"Droped Down {element}{DropDownElement(matrix, element, checkPosition)}");
        }
        
        
        foreach (var dot in BuildController.Instance.CarcassData.Dots)
        {
            var checkPosition = buildDataMatrixPosition + dot.MatrixLocalDelta;

            var element = matrix.Elements.GetElement(checkPosition);
            
            if (element == null)
                continue;
            
            var rootElement = element as BuildData;

            if (rootElement == null)
                continue;

            
            // Recurses into root neighbours not yet visited.
            MoveDependencies(rootElement, buildDataMatrixPosition + dot.MatrixLocalDelta, matrix, visited);

        }
        
    }
    /// <summary>
    /// Lists what rests on a wall or pole: the non-null elements NotNullElements finds from the
    /// cell offset by the piece's Size, with extent (1,0,1). For example a wall at (2,0,1) with
    /// Size (1,3,1) is queried from (3,3,2). Other listed types return null at once, and Null or
    /// unknown types also end with null after a log line.
    /// </summary>
    public List<BuildObject> FindDependenciess(Matrix<BuildObject> matrix, BuildObject buildObject, Vector3 matrixPosition)
    {
        switch (buildObject.BuildType)
        {
            case BuildType.Null:
                break;
            
            case BuildType.Foundation:
                return null;
            case BuildType.Floor :
                return null;
            case BuildType.Wall :
                var wallDependencies = matrix.NotNullElements(matrixPosition + buildObject.Size, (Vector3.one - Vector3.up));
                Debug.Log(buildObject.BuildType+" "+ wallDependencies);
                return wallDependencies;
            case BuildType.Stairs :
                return null;
            case BuildType.Pole :
                
                var poleDependencies = matrix.NotNullElements(matrixPosition + buildObject.Size, (Vector3.one - Vector3.up));
                Debug.Log(buildObject.BuildType+" "+ poleDependencies.Count + " "+ (matrixPosition + buildObject.Size + Vector3.up));

                return poleDependencies;
            
            case BuildType.Roof :
                return null;
            default:
                Debug.LogWarning("Type Not Found");
                break;
        }

        Debug.Log("Object Stable "+buildObject.BuildType);

        return null;
    }
    
    /// <summary>
    /// Marked obsolete yet still called by the drop and delete code; it only forwards the piece's
    /// BuildType.
    /// </summary>
    [System.Obsolete]
    public bool IsStable(Matrix<BuildObject> matrix, BuildObject buildObject, Vector3 matrixPosition)
    {
        return IsStable(matrix, buildObject.BuildType, matrixPosition);
    }
    
    /// <summary>
    /// Judges support by counting non-null cells with NotNullCount. A foundation needs at least one
    /// within extent (2,0,2) on its own level; floors and roofs need at least three in the (1,0,1)
    /// area one level below; walls and poles need at least one there. Stairs, FarmFence, Null and
    /// any unlisted type always count as stable.
    /// </summary>
    public bool IsStable(Matrix<BuildObject> matrix, BuildType BuildType, Vector3 matrixPosition)
    {
        switch (BuildType)
        {
            case BuildType.Null:
                break;
            
            case BuildType.Foundation:
                var count = matrix.NotNullCount(matrixPosition, (Vector3.one - Vector3.up)*2);
                if (count == 0) return false;
                break;
            case BuildType.Floor :
                var countForFloor     = matrix.NotNullCount(matrixPosition - Vector3.up, Vector3.right + Vector3.forward);
                if (countForFloor < 3) return false;
                break;
            case BuildType.Wall :
                
               var notNullCount        = matrix.NotNullCount(matrixPosition - Vector3.up, (Vector3.one - Vector3.up));
                if (notNullCount == 0) return false;
                break;
            case BuildType.Stairs :
                break;
            case BuildType.Pole :
                var countForPole        = matrix.NotNullCount(matrixPosition - Vector3.up, (Vector3.one - Vector3.up));
                if (countForPole == 0) return false;
                break;
            
            case BuildType.Roof :
                
                var countForRoof     = matrix.NotNullCount(matrixPosition - Vector3.up, Vector3.right + Vector3.forward);
                if (countForRoof < 3) return false;
                break;
            
            case BuildType.FarmFence :
                break;
        }

        return true;
    }

    /// <summary>
    /// Finds occupied cells within extent (2,0,2) on the piece's level and turns off combine links
    /// both ways: the piece toward each neighbour, then each neighbour toward the piece. Offsets
    /// are multiplied by the grid's MatrixRotation, which was taken from the root transform.
    /// </summary>
    public static Vector3[] DeactivateCombines(Matrix<BuildObject> matrix, BuildObject buildObject,Vector3 matrixPosition)
    {
        // Entries whose x and z offsets are equal are dropped, which removes the piece's own cell
        // (0,0,0) and offsets such as (1,0,1); an offset such as (1,0,-1) still passes.
        var neighbours = matrix.NotNullElementsPositions
                (matrixPosition, (Vector3.right + Vector3.forward) * 2)
           .Where(x => (x.second - matrixPosition).x != (x.second - matrixPosition).z).ToList();

        Debug.LogWarning($"{matrixPosition} Not Null elements {neighbours.Count}");
        
        var setActiveCombiny = new Vector3[neighbours.Count];
        for (int i = 0; i < neighbours.Count; i++)
        {
            Debug.LogWarning($"[BuildObject] SetActiveCombines SELF {matrix.MatrixRotation}");
            // The piece gets self minus neighbour, pointing from the neighbour to it; the second
            // loop gives each neighbour the opposite sign.
            buildObject.SetActiveCombines(matrix.MatrixRotation * (matrixPosition - neighbours[i].second), false);
        }
        for (int i = 0; i < neighbours.Count; i++)
        {
            Debug.LogWarning($"[BuildObject] SetActiveCombines elements {matrix.MatrixRotation}");
            neighbours[i].first.SetActiveCombines(matrix.MatrixRotation * (neighbours[i].second - matrixPosition), false);
        }

        return setActiveCombiny;
    }

    /// <summary>
    /// Same neighbour search and filter as DeactivateCombines, but only the given piece's links are
    /// turned off and the neighbours are left unchanged.
    /// </summary>
    public static void DeactivateCombinesNearby(Matrix<BuildObject> matrix, BuildObject buildObject,Vector3 matrixPosition)
    {
        var neighbours = matrix.NotNullElementsPositions
                (matrixPosition, (Vector3.right + Vector3.forward) * 2)
           .Where(x => (x.second - matrixPosition).x != (x.second - matrixPosition).z).ToList();

        for (int i = 0; i < neighbours.Count; i++)
        {
            Debug.LogWarning($"[BuildObject] SetActiveCombines SELF {matrix.MatrixRotation}");
            buildObject.SetActiveCombines(matrix.MatrixRotation * (matrixPosition - neighbours[i].second), false);
        }
    }

    /// <summary>
    /// Subscriptions are made here and undone in OnDisable, so a re-enabled manager is not
    /// subscribed twice. Both tables are requested from GameDataBase on enable, ahead of any save
    /// or load.
    /// </summary>
    private void OnEnable()
    {
        SaveController.OnSave += Save;
        SaveController.OnLoad += Loading;

        DataBaseManager.GameDataBase.GetCachedTableOrCreate<SaveLoadMatrix.MatrixData>();
        DataBaseManager.GameDataBase.GetCachedTableOrCreate<SaveLoadMatrix.MatrixPivot>();
    }
    
    private void OnDisable()
    {
        SaveController.OnSave -= Save;
        SaveController.OnLoad -= Loading;
    }

    /// <summary>
    /// Rebuilds MatrixList from the stored tables: one Matrix per pivot row, fed the MatrixData
    /// rows that share its MatrixId. When there are no MatrixData rows the current grids are kept
    /// as they are. A pivot with no matching rows still produces a grid.
    /// </summary>
    public void Loading(int id)
    {
        var matrixDatas   = DataBaseManager.GameDataBase.GetCachedTableOrCreate<SaveLoadMatrix.MatrixData>();
        var matrixPivots   = DataBaseManager.GameDataBase.GetCachedTableOrCreate<SaveLoadMatrix.MatrixPivot>();

        if (matrixDatas == null || matrixDatas.Count == 0)
        {
            Debug.LogError($"[MatrixManager] -> SAVED DATA NOT FOUND");
            return;
        }
        
        Debug.LogError($"[MatrixManager] -> LOADING {matrixDatas.Count}");
        
        // Existing grids are dropped before rebuilding, so loading twice does not leave duplicate
        // ids in MatrixList.
        MatrixList.Clear();
        foreach (var matrix in matrixPivots)
        {
            var gottenMatrix = new Matrix<BuildObject>(matrix,
                matrixDatas.Where(x => x.MatrixId == matrix.MatrixId).ToArray(), matrix.MatrixId);
            MatrixList.Add(gottenMatrix);
        }
    }

    /// <summary>
    /// Editor context-menu entry that loads the slot in SaveController.GlobalSaveId.
    /// </summary>
    [ContextMenu("Load")]
    public void Load()
    {
        Loading(SaveController.GlobalSaveId);
    }

    /// <summary>
    /// Writes one pivot row per grid and one data row per distinct piece, then hands both lists to
    /// SaveLoadMatrix.Save. With no grids nothing is written.
    /// </summary>
    public void Save(int id)
    {
        if (MatrixList.Count == 0) return;
        
        var matrixArray = MatrixList
           .Select(matrix => matrix.Elements
               .Where(x => x != null)
           )
           .ToArray();

        Debug.Log($"[MatrixManager] -> SAVE. Count: {MatrixList.Count} {matrixArray.Length}");

        var modelList = new List<SaveLoadMatrix.MatrixData>(matrixArray.Length);
        
        var pivotList = new SaveLoadMatrix.MatrixPivot[MatrixList.Count];
        for (int i = 0; i < MatrixList.Count; i++)
        {
            var matrix = MatrixList[i];
            // Size is stored as "(x,y,z)" from the [x][z][y] lengths of the first row and column, so
            // it assumes a non-empty, rectangular grid.
            pivotList[i] = new SaveLoadMatrix.MatrixPivot(matrix.Id, matrix.MatrixRotation.eulerAngles, $"({matrix.Elements.Length},{matrix.Elements[0][0].Length},{matrix.Elements[0].Length})");

            for (int j = 0; j < matrix.Elements.Length; j++)
            {
                for (int k = 0; k < matrix.Elements[j].Length; k++)
                {
                    for (int s = 0; s < matrix.Elements[j][k].Length; s++)
                    {
                        var obj = matrix.Elements[j][k][s];

                        // A tall piece is written once, from its bottom cell.
                        if (obj == null || s > 0 && matrix.Elements[j][k][s - 1] == obj)
                            continue;
                        
                        // The name is cut at the first "(", so "Wall(Clone)" is saved as "Wall".
                        // The cell is stored as (j, s, k), so the innermost index becomes y. Size
                        // comes from the lengths at this cell; for example length 5 overall, 4 at
                        // [j] and 3 at [j][k] give "(5,3,4)". InstanceId is the InstanceSave
                        // handler id, or 0 when InstanceSave is absent.
                        modelList.Add(new SaveLoadMatrix.MatrixData(
                            matrix.Id,
                            obj.gameObject.name.Split('(')[0], obj.transform.position, obj.transform.rotation.eulerAngles, 
                            $"({matrix.Elements.Length},{matrix.Elements[j][k].Length},{matrix.Elements[j].Length})",
                            $"({j},{s},{k})", obj.InstanceSave ? obj.InstanceSave.HandlerId : 0));
                    }
                }
            }
        }

        SaveLoadMatrix.Save(modelList, pivotList);
        Debug.Log($"[MatrixManager] -> SAVED");
    }
}
