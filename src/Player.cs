using UnityEngine;

/// <summary>
/// The local player, one in each scene: owns the blackboard and the input controllers, feeds the
/// camera input to the blackboard every frame, raises the drag events and plays the player's
/// sounds.
/// </summary>
public class Player : MonoBehaviour
{
	public delegate void DragBeginsDelegate(Group originalGroup, Group draggedGroup);
	public delegate void DragEndsDelegate(Group originalGroup, Group draggedGroup, bool successfullyPlaced);
	public delegate void DragSwapsDelegate(Group prevOriginalGroup, Group newDraggedGroup, Group newOriginalGroup);

	public DragBeginsDelegate DragBegins;
	public DragEndsDelegate DragEnds;
	public DragSwapsDelegate DragSwaps;

	private DragInputController m_DragInputController;
	private PartInputController m_PartInputController;
	private ManualInputController m_ManualInputController;

	/// <summary>
	/// PlaySound and StopSound share one source; PlayUniqueSound has its own, so a one-shot does
	/// not cut a looping sound.
	/// </summary>
	private AudioSource m_SoundSource;
	private AudioSource m_UniqueSoundSource;

	public static Player Instance { get; private set; }

	public BlackBoard BlackBoard { get; private set; }

	public CameraInputController cameraInputController { get; private set; }

	public GuiInputController guiInputController { get; private set; }

	public PhotoStudioInputController photoStudioInputController { get; private set; }

	/// <summary>
	/// True from DragGroup.BeginDrag until EndDrag.
	/// </summary>
	public bool IsDragging
	{
		get { return null != BlackBoard.DragGroup.DraggedGroup; }
	}

	void Awake()
	{
		Instance = this;

		BlackBoard = new BlackBoard();

		m_SoundSource = gameObject.AddComponent<AudioSource>();
		m_UniqueSoundSource = gameObject.AddComponent<AudioSource>();

		// Controllers of equal priority get events in this order. The GUI, drag and part
		// controllers (priority 0) come before the photo studio and the manual (21), and the
		// camera (30), which keeps every touch, comes last. PaintsInputController is left out: it
		// would keep every touch while a paint is selected, so the model could not be turned in
		// the paint shop, and a tap there is painted through Model.PartTapped already.
		guiInputController = new GuiInputController();
		guiInputController.Initialize();

		m_DragInputController = new DragInputController();
		m_DragInputController.Initialize();

		m_PartInputController = new PartInputController();
		m_PartInputController.Initialize();

		photoStudioInputController = new PhotoStudioInputController();
		photoStudioInputController.Initialize();

		m_ManualInputController = new ManualInputController();
		m_ManualInputController.Initialize();

		cameraInputController = new CameraInputController();
		cameraInputController.Initialize();
	}

	void Update()
	{
		cameraInputController.Update();
	}

	void OnDestroy()
	{
		guiInputController.Deinitialize();
		m_DragInputController.Deinitialize();
		m_PartInputController.Deinitialize();
		photoStudioInputController.Deinitialize();
		m_ManualInputController.Deinitialize();
		cameraInputController.Deinitialize();

		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void PlaySound(AudioClip clip, bool loop = false)
	{
		m_SoundSource.clip = clip;
		m_SoundSource.loop = loop;
		m_SoundSource.Play();
	}

	public void PlayUniqueSound(AudioClip clip)
	{
		m_UniqueSoundSource.clip = clip;
		m_UniqueSoundSource.loop = false;
		m_UniqueSoundSource.Play();
	}

	public void StopSound()
	{
		m_SoundSource.Stop();
	}
}
