/*
 * Spawns a sock on a repeating timer and warns the player shortly before each spawn. Each cycle
 * first fires the Fear's grow trigger, then instantiates the "BossSock" Resources prefab. The new
 * sock is stored in the SocksDefeatedCondition's socks array and placed beside this object, with
 * the side alternating or random. The component disables itself once the PuzzleComplete on the
 * same object reports completion.
 */
using UnityEngine;
using System.Collections;

public class SpawnSocks : MonoBehaviour {

    [SerializeField]
    private bool _randomDirection;

    [SerializeField]
    private Transform _theFear;

    [SerializeField]
    private float _feedbackAppearAfter = 4.5f;

    [SerializeField]
    private float _spawnSockTime = 5f;

    [SerializeField]
    private Sock _firstSock;

    private Sock _sock;
    private SocksDefeatedCondition _condition;
    private PuzzleComplete _puzzle;

    private Animator _fearAnimator;

    private float _time;
    private float _offset = 3f;
    /// <summary>
    /// -1 places the next sock on the left, moving right; 1 places it on the right, moving left.
    /// </summary>
    private float _direction = -1f;
    private float _waitTimeRotation = 3.5f;

    private bool _once;

    private bool _feedbackSpawned;

    private Vector3 _initialRotation;

    /// <summary>
    /// Next slot written in _condition.socks; starting at 1 keeps spawns from writing slot 0.
    /// </summary>
    private int sockCount = 1;

    private void Awake()
    {
        _initialRotation = _firstSock.transform.eulerAngles;
        // _theFear must be assigned and carry an Animator.
        _fearAnimator = _theFear.GetComponent<Animator>();
    }
	
    private void Start()
    {
        _condition = GetComponent<SocksDefeatedCondition>();
        _puzzle = GetComponent<PuzzleComplete>();
    }

	private void Update () 
    {
        _time += Time.deltaTime;

        // With the defaults (4.5 and 5), each cycle fires the grow trigger at 4.5 s and spawns at
        // 5 s.
        if (!_feedbackSpawned)
        {
            if (_time >= _feedbackAppearAfter)
            {
                // Let the Fear grow at a certain time before
                _feedbackSpawned = true;
                _fearAnimator.SetTrigger("growTrigger");
            }
        }

        if (_time >= _spawnSockTime)
        {
            StartCoroutine(Spawn());
            _time = 0;
            // Clearing the flag with the timer lets the next cycle fire the grow trigger again.
            _feedbackSpawned = false;
        }

        if (_puzzle.completed)
        {
            enabled = false;
        }
	}

    private IEnumerator Spawn()
    {
        // The prefab is loaded on the first spawn and cached for later ones.
        if (_sock == null)
        {
            _sock = Resources.Load("BossSock", typeof(Sock)) as Sock;
        }

        Sock s = Instantiate(_sock) as Sock;
        _condition.socks[sockCount] = s;
        sockCount++;

        if (_firstSock != null)
        {
            Destroy(_firstSock);
        }

        WormBehavior behavior = s.GetComponent<WormBehavior>();
        

        if (_randomDirection)
        {
            int rand = Random.Range(0, 2);
            if(rand == 0)
            {
                _direction = -1;
            }
            else
            {
                _direction = 1;
            }
        }

        // With _offset 3, a -1 direction puts the sock 3 units left of this object, facing right.
        if (_direction == -1)
        {
            behavior.directionX = WormBehavior.DirectionX.RIGHT;
            s.transform.position = transform.position + Vector3.left * _offset;
        }
        else
        {
            behavior.directionX = WormBehavior.DirectionX.LEFT;
            s.transform.position = transform.position + Vector3.right * _offset;
        }
        
        float _thisWormDirection = _direction;

        // Flipping here makes spawns alternate sides when _randomDirection is off; when it is on,
        // the next spawn overwrites this value.
        _direction *= -1;

        yield return null;
        
    }

    private IEnumerator RotateFirstSock()
    {
        yield return null;
    }
	
}
