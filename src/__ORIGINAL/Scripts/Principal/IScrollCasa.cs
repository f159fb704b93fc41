/// <summary>
/// Pantallas con la casa 3D que ScrollCasa mueve al arrastrar y amplia con doble toque.
/// </summary>
public interface IScrollCasa {

    void OnDrag(float delta);

    void OnDoubleClick();
}
