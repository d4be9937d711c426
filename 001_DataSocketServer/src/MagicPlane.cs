using UnityEngine;
using System.Collections.Generic;

#region LineChecker

/// <summary>
/// 라인을 체크할 패널을 추상화한 클래스
/// </summary>
public class LineChecker
{
	/// <summary>
	/// 기준이 될 셀, 이 셀의 데이터 색과 파워로 비교한다.
	/// </summary>
	private MagicCell firstCell;

	/// <summary>
	/// 기준이 될 셀을 제외한 다른 셀, 기준이 될 셀이 되기도 한다.
	/// 기준이 되었던 셀의 타입 전체의 교체를 위해 remove 하지 않고 놔둔다.
	/// </summary>
	public List<MagicCell> otherCells;
	private bool isLine;

    /// <summary>
    /// 소멸자
    /// </summary>
    ~LineChecker()
    {
        firstCell = null;
        otherCells.Clear();
        otherCells = null;
    }

	public LineChecker()
	{
		firstCell = null;
		otherCells = new List<MagicCell>();
	}

	public void Clear()
	{
		firstCell = null;
		otherCells.Clear();
	}

	public void PutCells(MagicCell cell)
	{
		if (firstCell == null)
			firstCell = cell;
		else
			otherCells.Add(cell);
	}

	/// <summary>
	/// Recomputed on every read, so it reflects data changed by FlipCells.
	/// </summary>
	public bool IsLine
	{
		get
		{
			CheckLine();
			return isLine;
		}
	}

	/// <summary>
	/// A line holds when all cells share the reference colour or all share its power; a checker
	/// with one cell always counts.
	/// </summary>
	private void CheckLine()
	{
		bool sameType = true;
		bool sameColor = true;

		foreach (MagicCell cell in otherCells)
		{
			sameColor = sameColor && (cell.UData.UColor == firstCell.UData.UColor);
			sameType = sameType && (cell.UData.Power == firstCell.UData.Power);
		}

		isLine = sameColor || sameType;
	}

	public void ShowLine()
	{
		firstCell.Shine();

		foreach (MagicCell cell in otherCells)
			cell.Shine();
	}

	/// <summary>
	/// Gives every cell of the line new data, the reference cell included.
	/// </summary>
	public void FlipCells()
	{
		firstCell.InitData();

		foreach (MagicCell cell in otherCells)
			cell.InitData();
	}
}

#endregion

#region Cell Comparer

/// <summary>
/// 행열 순서로 정렬 해주기 위한 IComparer 구현체
/// </summary>
public class CellCompare : IComparer<MagicCell>
{
    /// <summary>
    /// Sorts row first, then column, so list index is row * lineSize + col.
    /// </summary>
    public int Compare(MagicCell l, MagicCell r)
    {
        return l.Row == r.Row ? l.Col.CompareTo(r.Col) : l.Row.CompareTo(r.Row);
    }
}

#endregion

#region Magic Cell

/// <summary>
/// 생성될 셀은 이 클래스를 상속받아야 한다.
/// </summary>
public class MagicCell : UNOCard
{
	public UITweener flipTween;
	public UITweener shineTween;

	public int cellSize;
	private float halfSize;

	private bool dirty;
	private int col;
	private int row;

    /// <summary>
	/// 유니티 MonoBehaviour.Awake 자리에 넣어준다.
	/// </summary>
	protected override void Awake()
    {
        base.Awake();
        
        // Positions are cell centres; half a cell is added so rounding and dividing give back the
        // grid index.
        halfSize = cellSize / 2f;
		dirty = true;
	}

    /// <summary>
    /// 소멸자
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        flipTween = null;
        shineTween = null;
    }

    /// <summary>
    /// 지금 Cell 의 열 번호
    /// </summary>
	public int Col
	{
		get
		{
			CheckDirty();
			return col;
		}
	}

    /// <summary>
    /// 지금 Cell 의 행 번호
    /// </summary>
	public int Row
	{
		get
		{
			CheckDirty();
			return row;
		}
	}

    /// <summary>
    /// 새로운 데이터를 만들어준다.
    /// </summary>
	public void InitData()
	{
		UData = MagicPlaneEnv.Ins.MakeData();
	}

    /// <summary>
    /// 자신의 원래 자리로 돌아온다.
    /// </summary>
	public void SelfAdjust()
	{
		AdjustPos(Col, Row);
	}

    /// <summary>
    /// 지정한 위치로 자신을 옮긴다.
    /// </summary>
    /// <param name="col">지정할 열 번호</param>
    /// <param name="row">지정할 행 번호</param>
	public void AdjustPos(int col, int row)
	{
		transform.localPosition = new Vector3(col * cellSize + halfSize, row * cellSize + halfSize); ;
		// Marks col and row for recompute from the new position on next read.
		dirty = true;
	}

    /// <summary>
    /// 특정 벡터만큼 위치를 옮긴다.
    /// </summary>
    /// <param name="delta">옮길 벡터값</param>
    /// <param name="xBound">행간 끝 폭</param>
    /// <param name="yBound">열간 끝 폭</param>
	public void Move(Vector3 delta, float xBound, float yBound)
	{
		Vector3 move = transform.localPosition + delta;
		// Wraps the position inside the board, so a cell moved past one edge comes back in at the
		// other.
		transform.localPosition = new Vector3(Mathf.Repeat(move.x, xBound), Mathf.Repeat(move.y, yBound), 0);
		dirty = true;
	}

    /// <summary>
    /// 행/열 더티플러그 확인해서 위치를 다시 체크
    /// </summary>
	private void CheckDirty()
	{
		if (dirty)
		{
			// With cellSize 100, a centre at 250 rounds to 250 and gives index 2.
			col = Mathf.RoundToInt(transform.localPosition.x) / cellSize;
			row = Mathf.RoundToInt(transform.localPosition.y) / cellSize;

			dirty = false;
		}
	}

    /// <summary>
    /// Shine 트위너 재생
    /// </summary>
    public void Shine()
	{
		shineTween.ResetToBeginning();
		shineTween.PlayForward();
	}

    /// <summary>
    /// 플립 트위너를 재생시킨다. (UI Update에서만 정확한 동작을 보장함)
    /// </summary>
    protected override void UIUpdate()
    {
        base.UIUpdate();

        flipTween.ResetToBeginning();
		flipTween.PlayForward();
    }
}

#endregion

#region Magic Plane

/// <summary>
/// 이 클래스를 UNO 카드가 놓여질 바닥에 붙인다.
/// </summary>
public class MagicPlane : MonoBehaviour
{
    public UIWidget widget;
    public MagicCell prefab;
    public UILabel scoreLabel;
    
    [Range(3, 10)]
	public int lineSize = 4;

    /// <summary>
    /// 드래그 해서 교체된 셀의 리스트
    /// </summary>
	private List<MagicCell> dragCells = new List<MagicCell>();

    /// <summary>
    /// 바닥에 놓인 모든 셀목록
    /// </summary>
	private List<MagicCell> allCells = new List<MagicCell>();

    /// <summary>
    /// 지금 계산에 사용하는 checker 목록
    /// </summary>
    private List<LineChecker> useChecker = new List<LineChecker>();

    /// <summary>
    /// 계산 작업에 일치하는 checker 의 목록
    /// </summary>
    private List<LineChecker> hitChecker = new List<LineChecker>();

    /// <summary>
    /// 초기화되어 대기하는 checker 의 목록
    /// </summary>
    private Queue<LineChecker> idleChecker = new Queue<LineChecker>();

    /// <summary>
    /// 현재 드래그 방향
    /// </summary>
    private DragType dragDirection;

    /// <summary>
    /// 드래그한 열
    /// </summary>
    private int dragCol;

    /// <summary>
    /// 드래그한 행
    /// </summary>
	private int dragRow;
	
    /// <summary>
    /// 지금 드래그하는 중인지 여부
    /// </summary>
	private bool dragging;
    
    /// <summary>
    /// 바운드(?) 같은 것. 행간 최대폭(끝)
    /// </summary>
    private float xBound;

    /// <summary>
    /// 스코어
    /// </summary>
    private int score;

    /// <summary>
    /// 바운드(?) 같은 것. 열간 최대폭(끝)
    /// </summary>
    private float yBound;

    /// <summary>
    /// 무한 루핑되는 동안 계속 라인이 걸리는지 확인.
    /// </summary>
    private bool hasLine;
    
    /// <summary>
    /// 소멸자
    /// </summary>
    private void OnDestroy()
    {
        widget = null;
        prefab = null;
        scoreLabel = null;
        dragCells.Clear();
        dragCells = null;
        allCells.Clear();
        allCells = null;
        useChecker.Clear();
        useChecker = null;
        hitChecker.Clear();
        hitChecker = null;
        idleChecker.Clear();
        idleChecker = null;
    }

    /// <summary>
    /// UNITY awake 자리에 넣어준다.
    /// </summary>
    private void Awake()
    {
        // The board is square: lineSize cells of prefab size on each side.
        widget.width = prefab.cellSize * lineSize;
        widget.height = prefab.cellSize * lineSize;

        xBound = widget.width;
        yBound = widget.height;
    }

    /// <summary>
    /// UNITY start 자리에 넣어준다.
    /// </summary>
    private void Start()
    {
        // start 에서는 길이 길이가 하나씩 증가하면서 전체 길이가 커지는 부분을 방지하기 위해 필히 길이를 먼저 세팅해주어야 한다.
        for (int row = 0; row < lineSize; ++row)
        {
            for (int col = 0; col < lineSize; ++col)
            {
                MagicCell cell = Instantiate(prefab) as MagicCell;

                cell.transform.parent = transform;
                cell.transform.localScale = Vector3.one;

                cell.AdjustPos(col, row);
                cell.InitData();

                allCells.Add(cell);
            }
        }
    }

    /// <summary>
    /// 스코어 라벨을 업데이트해준다.
    /// </summary>
    private void UpdateScore()
    {
        scoreLabel.text = score.ToString();
    }

    /// <summary>
    /// OnDrag
    /// </summary>
    /// <param name="delta"></param>
    private void OnDrag(Vector2 delta)
    {
        if (!dragging)
            CheckDragDirection(delta);

        if (dragging)
        {
            Vector3 move = new Vector3();

            if (dragDirection == DragType.COL)
                move.y = delta.y;
            else
                move.x = delta.x;

            foreach (MagicCell cell in dragCells)
                cell.Move(move, xBound, yBound);
        }
    }

    /// <summary>
    /// OnDragEnd
    /// </summary>
    private void OnDragEnd()
    {
        dragging = false;

        foreach (MagicCell cell in dragCells)
            cell.SelfAdjust();
    }
    
    /// <summary>
    /// 계산 코루틴을 시작!
    /// </summary>
    public void Calc()
    {
        allCells.Sort(new CellCompare());
        StartCoroutine(CalcScore());
    }

    /// <summary>
    /// 가로, 세로 라인 줄 체크를 위해 각 row, col 바닥들을 line checker 로 끌어오는 것
    /// </summary>
    private void FetchLineChecker()
    {
        // Reads allCells as sorted by Calc: row i takes indices i*lineSize..i*lineSize+lineSize-1,
        // column i takes i, i+lineSize, and so on.
        for (int i = 0; i < lineSize; ++i)
        {
            LineChecker row = GetLineChecker();
            LineChecker col = GetLineChecker();

            row.Clear();
            col.Clear();

            for (int j = 0; j < lineSize; ++j)
            {
                row.PutCells(allCells[i * lineSize + j]);
                col.PutCells(allCells[i + j * lineSize]);
            }

            useChecker.Add(row);
            useChecker.Add(col);
        }
    }

    /// <summary>
    /// 계산 코루틴
    /// </summary>
    /// <returns>이 코루틴을 MonoBehavior.StartCoroutine 으로 감싼다.</returns>
    private System.Collections.IEnumerator CalcScore()
    {
        // Input is turned off for the whole scoring run so cells cannot be moved mid-count.
        collider2D.enabled = false;
        FetchLineChecker();

        // Repeats while any line scored, since new data may form new lines; each line scores one
        // and waits 0.4 s for its shine.
        do
        {
             hasLine = false;
             hitChecker.Clear();
             foreach (LineChecker chk in useChecker)
             {
                 if (chk.IsLine)
                 {
                     hasLine = true;
                     chk.ShowLine();

                     score++;
                     UpdateScore();
                     hitChecker.Add(chk);
                     yield return new WaitForSeconds(0.4f);
                 }
             }
             // Refreshed only after all lines of a pass are checked, so lines sharing a cell both
             // count.
             foreach (LineChecker chk in hitChecker)
             {
                 chk.FlipCells();
             }
        }
        while (hasLine);

        NextRound();
        collider2D.enabled = true;
    }

    /// <summary>
    /// 한번 N줄 체크가 끝나면 체커들을 초기화한다.
    /// </summary>
    private void NextRound()
    {
        // Checkers go back to the idle pool for reuse on the next Calc.
        foreach (LineChecker chk in useChecker)
            idleChecker.Enqueue(chk);

        useChecker.Clear();
    }

    /// <summary>
    /// LineChecker 를 pull 길이를 요청한다
    /// </summary>
    /// <returns>대기중인 LineChecker</returns>
    private LineChecker GetLineChecker()
    {
        if (idleChecker.Count == 0)
            return new LineChecker();

        return idleChecker.Dequeue();
    }

    /// <summary>
    /// 드래그 방향 체크
    /// </summary>
    /// <param name="delta">드래그 시 마우스 델타값</param>
    private void CheckDragDirection(Vector2 delta)
    {
        // The larger axis of the first move picks row or column drag; an equal move picks none and
        // waits for the next delta.
        if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
        {
            dragDirection = DragType.ROW;
            FindDragCells();
            dragging = true;
        }
        else if (Mathf.Abs(delta.x) < Mathf.Abs(delta.y))
        {
            dragDirection = DragType.COL;
            FindDragCells();
            dragging = true;
        }
    }

    /// <summary>
    /// 드래그 대상을 찾아낸다.
    /// </summary>
    private void FindDragCells()
    {
        Camera cam = NGUITools.FindCameraForLayer(gameObject.layer);
        Vector3 loc = cam.ScreenToWorldPoint(Input.mousePosition);
        loc = transform.InverseTransformPoint(loc);

        // The pointer position is turned into a grid index the same way cells compute theirs.
        dragCol = Mathf.RoundToInt(loc.x) / prefab.cellSize;
        dragRow = Mathf.RoundToInt(loc.y) / prefab.cellSize;

        dragCells.Clear();
        foreach (MagicCell cell in allCells)
        {
            if (dragDirection == DragType.COL && dragCol == cell.Col)
                dragCells.Add(cell);
            else if (dragDirection == DragType.ROW && dragRow == cell.Row)
                dragCells.Add(cell);
        }
    }

    /// <summary>
    /// 미니게임 재시작
    /// </summary>
    public void Restart()
    {
        score = 0;

        foreach (MagicCell cell in allCells)
            cell.InitData();

        UpdateScore();
    }
}

#endregion
