/*
 * Represents one level chunk that registers itself with LevelManager when created. Initialise adds
 * the player object and start number to the first chunk, a winner block to the last chunk, and
 * mirrors the scenery's movable pieces when flip is set. The chunk keeps the spawned
 * PlayerRotator, which restart and removal calls replace or destroy, and it exposes its end and
 * scenery transforms.
 */
using Core.Utils;
using UnityEngine;

public class Level : BaseBehaviour
{
	/// <summary>
	/// World units the winner block is raised above the end transform.
	/// </summary>
	const float WINNER_BLOCK_POS_OFFSET = 2f;

	[SerializeField] private Transform m_scenery;
	[SerializeField] private Transform m_endTransform;

	private Transform m_finish;

	private float m_distanceDelta;
	private Vector3 m_startPos;

	private PlayerRotator m_rotator;

	private float m_tutorialSpeedReduce = 1;

	protected override void Awake()
	{
		base.Awake();
		// Registers in Awake, as soon as the chunk is instantiated.
		LevelManager.Instance.RegisterLevelChunk(this);
	}

	public void Initialise (bool first, bool last, GameObject playeObjectPrefab, bool flip)
	{
		if (first)
		{
			GameObject playerObject = Instantiate(playeObjectPrefab);
			playerObject.transform.SetParent(transform);

			// Set after parenting, so the player sits at the world origin whatever the chunk's
			// position.
			playerObject.transform.position = Vector3.zero;
			m_rotator = playerObject.GetComponent<PlayerRotator>();

			GameObject startNumberGO = Instantiate(LevelManager.Instance.m_prefablevelStartNumber);
			startNumberGO.transform.SetParent(m_scenery, false);
			StartBlock startblock = startNumberGO.GetComponent<StartBlock>();
			// Shows the one-based level number, e.g. index 2 shows "3".
			startblock.m_numberText.text = (LevelManager.Instance.GetCurrentLevelIndex() + 1).ToString();
		}

		if (last)
		{
			GameObject winnerBlockGO = Instantiate(LevelManager.Instance.GetPrefabWinnerBlock());
			// Parented first, then its world position overwritten to the end transform raised by
			// the offset.
			winnerBlockGO.transform.SetParent(m_endTransform);
			Vector3 winnerBlockPos = m_endTransform.transform.position;
			winnerBlockPos.y += WINNER_BLOCK_POS_OFFSET; // Move it up a bit a set it on the end transform
			winnerBlockGO.transform.position = winnerBlockPos;
		}

		if (flip)
		{
			// Flips the five component types found under the scenery transform;
			// GetComponentsInChildren skips inactive objects here.
			Block[] blocks = m_scenery.GetComponentsInChildren<Block>();
			for (var i = 0; i < blocks.Length; i++)
			{
				blocks[i].Flip();
			}

			LevelObstruction[] obstructions = m_scenery.GetComponentsInChildren<LevelObstruction>();
			foreach (var item in obstructions)
			{
				item.Flip();
			}

			MoveableObject[] moveables = m_scenery.GetComponentsInChildren<MoveableObject>();
			foreach (var item in moveables)
			{
				item.Flip();
			}

			RotatingConstantObject[] cons = m_scenery.GetComponentsInChildren<RotatingConstantObject>();
			foreach (var item in cons)
			{
				item.Flip();
			}

			RotatingObject[] objs = m_scenery.GetComponentsInChildren<RotatingObject>();
			foreach (var item in objs)
			{
				item.Flip();
			}
		}
	}

	public void CreatePlayerObjectForRestart(GameObject playeObjectPrefab)
	{
		// Only a chunk holding a player, the one initialised as first, rebuilds it; it also
		// switches the camera into restart mode.
		if (m_rotator != null)
		{
			RemovePlayer();
			GameObject playerObject = Instantiate(playeObjectPrefab);
			playerObject.transform.SetParent(transform);

			playerObject.transform.position = Vector3.zero;
			m_rotator = playerObject.GetComponent<PlayerRotator>();

			CameraTracker camTracker = Camera.main.GetComponent<CameraTracker>();
			camTracker.SetAsRestartMode();
		}
	}

	public void RemovePlayer()
	{
		if (m_rotator != null)
		{
			// Clearing the reference lets a second RemovePlayer call do nothing.
			Destroy(m_rotator.gameObject);
			m_rotator = null;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	public Transform GetEndTransform()
	{
		return m_endTransform;
	}

	public PlayerRotator GetPlayer()
	{
		return m_rotator;
	}
	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
	}

	public float GetDistanceDelta()
	{
		return 0;
	}

	public Transform GetSceneryTransform()
	{
		return m_scenery;
	}
}
