using Silk.NET.OpenGL;

namespace Quadavel.OpenGL;

/// <summary>
/// Makes GL objects on the GL context of the GL it was given.
/// </summary>
public sealed class Device(GL gl)
{
    private readonly GL _gl = gl;

    /// <summary>
    /// Compiles both stages and links them; a failure throws with the GL info log.
    /// </summary>
    public Shader CreateShader(string vertexSource, string fragmentSource)
    {
        uint vertex = Compile(ShaderType.VertexShader, vertexSource);
        uint fragment = Compile(ShaderType.FragmentShader, fragmentSource);
        uint program = _gl.CreateProgram();
        _gl.AttachShader(program, vertex);
        _gl.AttachShader(program, fragment);
        _gl.LinkProgram(program);
        // The program keeps what it needs once linked.
        _gl.DetachShader(program, vertex);
        _gl.DetachShader(program, fragment);
        _gl.DeleteShader(vertex);
        _gl.DeleteShader(fragment);

        _gl.GetProgram(program, ProgramPropertyARB.LinkStatus, out int linked);
        if (linked != 0)
            return new Shader(_gl, program);
        string log = _gl.GetProgramInfoLog(program);
        _gl.DeleteProgram(program);
        throw new InvalidOperationException($"Shader link failed: {log}");
    }

    private uint Compile(ShaderType type, string source)
    {
        uint shader = _gl.CreateShader(type);
        _gl.ShaderSource(shader, source);
        _gl.CompileShader(shader);
        _gl.GetShader(shader, ShaderParameterName.CompileStatus, out int compiled);
        if (compiled != 0)
            return shader;
        string log = _gl.GetShaderInfoLog(shader);
        _gl.DeleteShader(shader);
        throw new InvalidOperationException($"{type} compile failed: {log}");
    }
}

/// <summary>
/// A linked GL program.
/// </summary>
public sealed class Shader : IDisposable
{
    private readonly GL _gl;
    private readonly uint _program;

    internal Shader(GL gl, uint program)
    {
        _gl = gl;
        _program = program;
    }

    /// <summary>
    /// -1 when the program has no active uniform of that name.
    /// </summary>
    public int GetUniformLocation(string name) => _gl.GetUniformLocation(_program, name);

    public int GetAttribLocation(string name) => _gl.GetAttribLocation(_program, name);

    public void Use() => _gl.UseProgram(_program);

    public void Dispose() => _gl.DeleteProgram(_program);
}
