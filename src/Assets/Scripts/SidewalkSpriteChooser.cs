/*
 * Sets the sprite of the first SpriteRenderer on this object or its children from a serialized
 * list. It picks a random entry in Awake when the flag is on, or, through OnValidate, the entry
 * named by the 1-based Inspector selector.
 */
using System.Collections.Generic;
using UnityEngine;

public class SidewalkSpriteChooser : MonoBehaviour
{
    [SerializeField] private List<Sprite> _sprites;
    [SerializeField] private bool _randomizeOnGameStart = true;
    [SerializeField] private int _spriteIndexSelector;

    private SpriteRenderer mSpriteRenderer;

    void Awake()
    {
        if (_randomizeOnGameStart)
        {
            SelectRandomSprite();
        }
    }

    private void SelectRandomSprite()
    {
        // The int overload of Random.Range excludes its maximum, so with 4 sprites the index is 0
        // to 3.
        int randomIndex = Random.Range(0, _sprites.Count);
        SelectSprite(randomIndex);
    }

    private void SelectSprite(int index)
    {
        mSpriteRenderer = GetComponentInChildren<SpriteRenderer>();
        mSpriteRenderer.sprite = _sprites[index];
    }

    private void OnValidate()
    {
        _spriteIndexSelector = Mathf.Clamp(_spriteIndexSelector, 1, _sprites.Count);
        SelectSprite(_spriteIndexSelector - 1);
        _spriteIndexSelector = -1;
    }
}
