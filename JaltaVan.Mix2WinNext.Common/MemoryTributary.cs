/*
 * Emulates a growable, seekable memory stream whose bytes live in a list of fixed 64 KB arrays.
 * Write first extends the length through SetLength, which appends zero-filled blocks, and then
 * copies in chunks that stop at each block boundary. Read copies the same way but never past
 * Length. Read, Write and Seek all share the one position, and each call moves it.
 */
namespace JaltaVan.Mix2WinNext.Common
{
  using System;
  using System.Collections.Generic;
  using System.IO;

  /// <summary>
  /// A named in-memory stream that keeps its data in blocks of 64 KB instead of one large array (no large object heap
  /// fragmentation for big files).
  /// </summary>
  public class MemoryTributary : Stream
  {
    #region Fields

    /// <summary>
    /// A byte's block index is position / BlockSize and its offset inside that block is position %
    /// BlockSize; e.g. position 70000 is block 1, offset 4464.
    /// </summary>
    private const int BlockSize = 65536;
    private readonly List<byte[]> blocks = new List<byte[]>();
    private long length;
    private long position;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="MemoryTributary"/> class.
    /// </summary>
    /// <param name="name">The name (the file the data came from).</param>
    public MemoryTributary(string name)
    {
      this.Name = name;
    }

    #endregion

    #region Properties

    /// <summary>Gets the name.</summary>
    public string Name { get; }

    public override bool CanRead => true;

    public override bool CanSeek => true;

    public override bool CanWrite => true;

    public override long Length => this.length;

    public override long Position
    {
      get => this.position;
      set => this.position = value;
    }

    #endregion

    #region Methods

    public override void Flush()
    {
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
      // The count is clamped to the bytes left, so a read at or past the end returns 0.
      var read = (int)Math.Max(0, Math.Min(count, this.length - this.position));
      for (var done = 0; done < read;)
      {
        var inBlock = (int)(this.position % BlockSize);
        var chunk = Math.Min(read - done, BlockSize - inBlock);
        Buffer.BlockCopy(this.blocks[(int)(this.position / BlockSize)], inBlock, buffer, offset + done, chunk);
        done += chunk;
        this.position += chunk;
      }

      return read;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
      if (this.position + count > this.length)
      {
        // This must run before the copy so the target blocks exist.
        this.SetLength(this.position + count);
      }

      for (var done = 0; done < count;)
      {
        var inBlock = (int)(this.position % BlockSize);
        // E.g. position 65530 and count 10: 6 bytes fill the end of block 0, then 4 go to block 1
        // at offset 0.
        var chunk = Math.Min(count - done, BlockSize - inBlock);
        Buffer.BlockCopy(buffer, offset + done, this.blocks[(int)(this.position / BlockSize)], inBlock, chunk);
        done += chunk;
        this.position += chunk;
      }
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
      this.position = (origin == SeekOrigin.Begin ? 0 : origin == SeekOrigin.Current ? this.position : this.length) + offset;
      return this.position;
    }

    public override void SetLength(long value)
    {
      // This only grows the block list; e.g. a length of 65540 needs two blocks.
      while ((long)this.blocks.Count * BlockSize < value)
      {
        this.blocks.Add(new byte[BlockSize]);
      }

      this.length = value;
    }

    #endregion
  }
}
