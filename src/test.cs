/*
 * Scene helper: its editor context-menu commands apply settings across the open scene, and its
 * Update fades one renderer's material colour. ShadowOn sets shadow casting on every MeshRenderer
 * from the m_ShadowOn flag. AddAudio gives each UIButton without a PlayUISound one set to
 * m_AudioName. SetButtonColor sets the hover, pressed and disabled colours of every button to
 * white. AnimatorTest sets the Go bool on this object's Animator.
 */
using UnityEngine;

// 決定有機會使用 設計可自行切換陰影開啓關閉 自動掛載聲音在<針對此專案設計>
public class test : MonoBehaviour {
    [SerializeField] private bool m_ShadowOn = false;
    [SerializeField] private Renderer m_Renderer = null;
    private Material m_Material = null;
    // 動畫備忘
    private const string m_AniGo = "Go";
    [SerializeField]
    private string m_AudioName = string.Empty;

    private Material TargetMaterial {
        get {
            if (m_Material == null) {
                // Renderer.material gives this renderer its own material instance, which is cached
                // after first use. It is read only after ChangeColorUpdate's null check on
                // m_Renderer.
                m_Material = m_Renderer.material;
            }
            return m_Material;
        }
    }

    private void ChangeColorUpdate() {
        if (m_Renderer == null) {
            return;
        }
        Color color = TargetMaterial.color;
        // Moves a fraction of the remaining gap each frame, about 0.3 percent at 60 fps, so the
        // colour approaches m_ToColor ever more slowly rather than arriving at a set time.
        TargetMaterial.color = Color.Lerp(color, m_ToColor, Time.deltaTime * 0.2f);
    }

    [SerializeField]
    private Color m_ToColor = Color.black;

    [ContextMenu("ShadowOn")]
    private void ShadowOn() {
        var renderers = FindObjectsOfType<MeshRenderer>();
        for (int i = 0; i < renderers.Length; i++) {
            // The flag is read, not flipped, so set it in the inspector before running the
            // command.
            renderers[i].shadowCastingMode = m_ShadowOn ? UnityEngine.Rendering.ShadowCastingMode.On : UnityEngine.Rendering.ShadowCastingMode.Off;
            Debug.Log(renderers);
        }
    }

    [ContextMenu("AddAudio")]
    private void AddAudio() {
        var buttons = FindObjectsOfType<UIButton>();
        for (int i = 0; i < buttons.Length; i++) {
            var ui = buttons[i].gameObject;
            var sound = ui.GetComponent<PlayUISound>();
            // Buttons that already have a PlayUISound keep their existing audio name.
            if (sound == null) {
                sound = ui.AddComponent<PlayUISound>();
                sound.audioName = m_AudioName;
                Debug.Log(ui);
            }
        }
    }

    [ContextMenu("SetButtonColor")]
    private void SetButtonColor() {
        var buttons = FindObjectsOfType<UIButton>();
        for (int i = 0; i < buttons.Length; i++) {
            Color setColor = Color.white;
            buttons[i].hover = setColor;
            buttons[i].pressed = setColor;
            buttons[i].disabledColor = setColor;
        }
    }

    [ContextMenu("AnimatorTest")]
    private void AnimatorTest() {
        Animator animator = GetComponent<Animator>();
        if (animator) {
            animator.SetBool(m_AniGo, true);
        }
    }

    private void Update() {
        ChangeColorUpdate();
    }

}
