/*
 * Base for components that change how a UI Graphic renders, in edit mode and play mode alike. On
 * enable, SetDirty runs the Refresh hook and marks the graphic's material dirty so it asks
 * GetModifiedMaterial again. The first time a customMaterial is set, it also gives the graphic a
 * private copy. That copy is destroyed with the component.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteAlways]
[RequireComponent(typeof(Image))]
public abstract class UIMaterialModifier : MonoBehaviour, IMaterialModifier
{
    /// <summary>
    /// Never assigned directly; a copy is made, so changes to the instance leave this asset
    /// untouched.
    /// </summary>
    public Material customMaterial;

    protected Graphic _graphic;
    private Material _matInstance;

    public abstract Material GetModifiedMaterial(Material material);

    /// <summary>
    /// Fetched lazily on first use; the setter can replace it.
    /// </summary>
    protected Graphic graphic
    {
        get
        {
            if (_graphic == null)
            {
                _graphic = GetComponent<Graphic>();
            }

            return _graphic;
        }

        set
        {
            _graphic = value;
        }
    }

    protected bool materialInstanceReady
    {
        get
        {
            return _matInstance != null;
        }
    }

    void OnDestroy()
    {
        if (materialInstanceReady)
        {
            // Destroy cannot be used outside play mode, so DestroyImmediate is used there.
            if (Application.isPlaying)
                Destroy(_matInstance);
            else
                DestroyImmediate(_matInstance);
        }
    }

    protected void SetDirty()
    {
        // Refresh runs before the dirty mark so subclass state is current when the material is
        // rebuilt.
        Refresh();

        graphic.SetMaterialDirty();

        // The copy is made only once, so a customMaterial changed after that is not picked up.
        if (!materialInstanceReady && customMaterial != null)
        {
            _matInstance = Instantiate(customMaterial);
            graphic.material = _matInstance;
        }
    }

    void OnEnable()
    {
        SetDirty();
    }

    protected virtual void Refresh() { }
}
