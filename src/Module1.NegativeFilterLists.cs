/*
 * Low-level helpers for negative-filter data, all reading and writing caller-owned structures
 * through fixed byte offsets. Item pointer buffers are copied and sent through an MFC archive: a
 * count is written or read first, then the raw pointer bytes in chunks. String helpers convert
 * between ANSI, UTF-8 and UTF-16 into buffers the helpers allocate, retrying once with an exact
 * size when the first buffer is too small. Allocators cap element counts so the 32-bit byte size
 * cannot wrap. Sentinel-headed trees and linked lists are built, spliced and torn down here,
 * together with per-item flag packing, folder membership, sort-state toggling and window
 * notification.
 */
using System;
using System.Runtime.InteropServices;
using ATL;

internal partial class Module1 {
	/// <summary>
	/// The window handle is read 136 bytes before the dialog pointer (−168 + 32). PostMessageW only
	/// queues the message with both parameters zero, so the refresh runs later on that window's
	/// thread and this returns at once.
	/// </summary>
	internal static unsafe void PostRefreshMessage(CEditNegativeFilterDlg* dialog, FixedSizeHandle* strNewValue, CPromptFilterCtl* pSender) {
		PostMessageW(*(HWND__**)((byte*)dialog - 168 + 32), 32801u, 0u, 0);
	}
	/// <summary>
	/// Applies the dialog's data and then returns 0 whatever the message parameters were.
	/// </summary>
	internal static unsafe int CommitDialogData(CEditNegativeFilterDlg* dialog, uint wParam, int lParam) {
		ApplyDialogData(dialog);
		int r = 0;
		return r;
	}
	/// <summary>
	/// Self-assignment is skipped because resizing the destination first could disturb the source
	/// when they are the same buffer.
	/// </summary>
	internal static unsafe void CopyFrom(ItemBuffer* buffer, ItemBuffer* src) {
		if (buffer != src) {
			// The buffer keeps its element array pointer at offset 4 and its count at offset 8.
			// The destination is resized to the source count before the pointers are copied, so
			// CopyElements always has room.
			SetItemBufferSize(buffer, *(int*)((byte*)src + 8), -1);
			CopyElements(*(CNegativeFilterItem***)((byte*)buffer + 4), *(CNegativeFilterItem***)((byte*)src + 4), *(int*)((byte*)src + 8));
		}
	}
	/// <summary>
	/// Both directions end in SerializeElements with the buffer's own array and count, so on load
	/// the resize must come first.
	/// </summary>
	internal static unsafe void Serialize(ItemBuffer* buffer, CArchive* ar) {
		// The archive mode word at offset 24 has bit 0 set when loading, so a clear bit means
		// storing.
		bool isStoring = (*(int*)((byte*)ar + 24) & 1) == 0;
		if (isStoring) {
			// The element count is handed to SetArchivePosition before the elements, and loading
			// reads a value back in the same order, so the two branches must stay symmetric.
			SetArchivePosition(ar, (uint)*(int*)((byte*)buffer + 8));
		} else {
			int newSize;
			// The value read back becomes the new element count. A stored count of 0 leaves an
			// empty buffer, and SerializeElements then does nothing.
			newSize = (int)GetArchivePosition(ar);
			SetItemBufferSize(buffer, newSize, -1);
		}
		// Only the pointer values themselves are written or read, not the objects they point to.
		SerializeElements(ar, *(CNegativeFilterItem***)((byte*)buffer + 4), *(int*)((byte*)buffer + 8));
	}
	/// <summary>
	/// Copies nCount element pointers front to back, one at a time.
	/// </summary>
	internal static unsafe void CopyElements(CNegativeFilterItem** pDest, CNegativeFilterItem** pSrc, int nCount) {
		bool isValid;
		// Null pointers are allowed only when there is nothing to copy. For example, nCount 0 with
		// both pointers null returns without touching memory.
		isValid = nCount == 0 || pDest != null && pSrc != null;
		if (!isValid) {
			AfxThrowInvalidArgException();
		}
		// The count is tested before it is decremented, so the loop body runs exactly nCount
		// times; for nCount 3 it tests 3, 2 and 1, then stops at 0.
		while (true) {
			int remaining = nCount;
			nCount = nCount - 1;
			if (remaining == 0) {
				break;
			}
			CNegativeFilterItem* element = *pSrc;
			pSrc = pSrc + 1;
			*pDest = element;
			pDest = pDest + 1;
		}
	}
	/// <summary>
	/// Moves nCount 4-byte pointers in chunks so that each chunk's byte count, chunk × 4, stays
	/// within a 32-bit size.
	/// </summary>
	internal static unsafe void SerializeElements(CArchive* ar, CNegativeFilterItem** pElements, int nCount) {
		bool isValid;
		isValid = nCount == 0 || pElements != null;
		if (!isValid) {
			AfxThrowInvalidArgException();
		}
		bool isStoring;
		// Same mode test as Serialize: bit 0 of the word at offset 24 clear means storing.
		isStoring = (*(int*)((byte*)ar + 24) & 1) == 0;
		if (isStoring) {
			UInt32 remaining = (UInt32)nCount;
			CNegativeFilterItem** cursor = pElements;
			while (remaining > 0) {
				UInt32 chunk;
				// Chunks hold at most 536870911 elements, and 536870911 × 4 = 2147483644 bytes,
				// which still fits in a signed 32-bit length. For example, 600000000 elements go
				// out as 536870911 and then 63129089.
				if (remaining < 536870911) {
					chunk = remaining;
				} else {
					chunk = 536870911;
				}
				// The cursor advances by chunk pointers, which is chunk × 4 bytes, matching what
				// was written.
				WriteArchiveBytes(ar, cursor, chunk * 4);
				remaining = remaining - chunk;
				cursor = cursor + chunk;
			}
		} else {
			UInt32 remaining = (UInt32)nCount;
			CNegativeFilterItem** cursor = pElements;
			while (remaining > 0) {
				UInt32 chunk;
				if (remaining < 536870911) {
					chunk = remaining;
				} else {
					chunk = 536870911;
				}
				UInt32 byteCount = chunk * 4;
				UInt32 bytesRead;
				// Each chunk must be read in full.
				bytesRead = ReadArchiveBytes(ar, cursor, byteCount);
				// A short read means the stream ended before the stored count was satisfied, and
				// an archive exception is raised rather than keeping partly filled pointers.
				if (bytesRead != byteCount) {
					AfxThrowArchiveException(3, null);
				}
				remaining = remaining - chunk;
				cursor = cursor + chunk;
			}
		}
	}
	/// <summary>
	/// The string object stores its data pointer at offset 0 and an inline buffer right after it at
	/// offset 4. Only a pointer that has moved off the inline buffer was heap-allocated, so only
	/// that is freed.
	/// </summary>
	internal static unsafe void FreeStringBuffer(ATL.WideStringBuffer* buffer) {
		char* data = *(char**)buffer;
		if (data != (char*)((byte*)buffer + 4)) {
			FreeMemory(data);
		}
	}
	/// <summary>
	/// Converts a zero-terminated ANSI string in the given code page into the object's UTF-16
	/// buffer, which starts on the 128-character inline area and grows on the heap when needed.
	/// </summary>
	internal static unsafe void AssignFromAnsi(ATL.WideStringBuffer* buffer, sbyte* psz, uint nCodePage) {
		// A null source leaves a null data pointer and nothing is converted.
		if (psz == null) {
			*(char**)buffer = null;
		} else {
			sbyte* end = psz;
			while (*end != 0) {
				end = end + 1;
			}
			int sourceLength;
			// The length counts the terminator, so "abc" gives 4 and the converted text comes out
			// terminated too.
			sourceLength = (int)(end - psz + 1);
			int bufferLength;
			bufferLength = sourceLength;
			// The first guess allows one UTF-16 unit per source byte; with 4 bytes this fits in
			// the inline buffer, since 4 ≤ 128.
			AllocateWideBuffer((char**)buffer, bufferLength, (char*)((byte*)buffer + 4), 128);
			bool failed;
			failed = MultiByteToWideChar(nCodePage, 0, psz, sourceLength, *(char**)buffer, bufferLength) == 0;
			// Error 122 is the Win32 insufficient-buffer error. Only that error triggers one
			// retry, which asks MultiByteToWideChar for the exact size by passing a null output,
			// then reallocates and converts again.
			if (failed && GetLastError() == 122) {
				bufferLength = MultiByteToWideChar(nCodePage, 0, psz, sourceLength, null, 0);
				AllocateWideBuffer((char**)buffer, bufferLength, (char*)((byte*)buffer + 4), 128);
				bool retryFailed;
				retryFailed = MultiByteToWideChar(nCodePage, 0, psz, sourceLength, *(char**)buffer, bufferLength) == 0;
				failed = retryFailed;
			}
			if (failed) {
				// On any remaining failure a heap buffer is released before the last Win32 error
				// is rethrown as an HRESULT.
				FreeBufferIfNotFixed(*(char**)buffer, (char*)((byte*)buffer + 4), 128);
				ThrowLastError();
			}
		}
	}
	internal static unsafe void DisposeList(std.ItemList* list) {
		TidyList(list);
	}
	/// <summary>
	/// Allocates room for _Count 12-byte list nodes without constructing them.
	/// </summary>
	internal static unsafe std.ItemListNode* AllocateItemBlock(std.ItemListAllocator* allocator, uint _Count) {
		UInt32 byteCount;
		void* memory;
		std.ItemListNode* nodes;
		// 357913941 is 4294967295 / 12 rounded down, so the multiplication below cannot wrap past
		// 32 bits.
		if (_Count > 357913941) {
			ThrowLengthError();
		}
		byteCount = _Count * 12;
		// Blocks of 4096 bytes or more take the large-block path; smaller non-zero ones use the
		// ordinary allocator.
		if (byteCount >= 4096) {
			memory = AllocateLargeBlock(byteCount);
		} else {
			if (byteCount != 0) {
				memory = AllocateMemory(byteCount);
			} else {
				// A count of 0 returns null and allocates nothing.
				memory = null;
			}
		}
		nodes = (std.ItemListNode*)memory;
		return nodes;
	}
	/// <summary>
	/// Frees pBuff unless it is the inline buffer; the inline length is not consulted.
	/// </summary>
	internal static unsafe void FreeBufferIfNotFixed(char* pBuff, char* pszFixedBuffer, int nFixedBufferLength) {
		bool isAllocated;
		isAllocated = pBuff != pszFixedBuffer;
		if (isAllocated) {
			FreeMemory(pBuff);
		}
	}
	/// <summary>
	/// Points *ppBuff at storage for nLength wide characters, preferring the inline buffer whenever
	/// nLength fits in nFixedBufferLength. Bad arguments throw E_INVALIDARG and allocation failure
	/// throws E_OUTOFMEMORY.
	/// </summary>
	internal static unsafe void AllocateWideBuffer(char** ppBuff, int nLength, char* pszFixedBuffer, int nFixedBufferLength) {
		bool isValidPointer;
		isValidPointer = ppBuff != null;
		if (!isValidPointer) {
			ThrowHResult(-2147024809);
		}
		bool isValidLength;
		isValidLength = nLength >= 0;
		if (!isValidLength) {
			ThrowHResult(-2147024809);
		}
		bool hasFixedBuffer;
		hasFixedBuffer = pszFixedBuffer != null;
		if (!hasFixedBuffer) {
			ThrowHResult(-2147024809);
		}
		bool usesFixedBuffer;
		// Four cases follow, chosen by where the buffer is now and whether nLength fits inline.
		usesFixedBuffer = *ppBuff == pszFixedBuffer;
		if (!usesFixedBuffer) {
			// A heap buffer that is still too big for inline storage is resized with _recalloc. A
			// failure throws before *ppBuff is overwritten, so the old block stays referenced.
			if (nLength > nFixedBufferLength) {
				char* resized;
				resized = (char*)_recalloc(*ppBuff, (uint)nLength, 2);
				if (resized == null) {
					ThrowHResult(-2147024882);
				}
				*ppBuff = resized;
			} else {
				// A heap buffer that now fits inline is released and the pointer returns to the
				// inline area. For example, with 128 inline, a 300-character buffer asked for 50
				// characters goes back inline.
				FreeMemory(*ppBuff);
				*ppBuff = pszFixedBuffer;
			}
		} else {
			// Moving off the inline area allocates a fresh zeroed block. For example, nLength 200
			// with 128 inline gives calloc(200, 2) = 400 bytes, and the inline contents are not
			// copied.
			if (nLength > nFixedBufferLength) {
				*ppBuff = (char*)calloc((uint)nLength, 2);
			} else {
				*ppBuff = pszFixedBuffer;
			}
		}
		// This catches a failed calloc from the inline-to-heap case.
		if (*ppBuff == null) {
			ThrowHResult(-2147024882);
		}
	}
	/// <summary>
	/// Splices the node held by the builder into a doubly linked list just before _Insert_before
	/// and returns it. Nodes keep their next link at offset 0 and their previous link at offset 4.
	/// </summary>
	internal static unsafe std.ItemListNode* LinkNodeBefore(std.ItemListNodeBuilder* builder, std.ItemListNode* _Insert_before) {
		std.ItemListNode* node;
		// The old predecessor is captured before any link changes, because _Insert_before's
		// previous link is overwritten below.
		std.ItemListNode* previous = *(std.ItemListNode**)((byte*)_Insert_before + 4);
		std.ItemListNode* result;
		std.ItemListNode** nextLink = *(std.ItemListNode***)((byte*)builder + 4);
		*nextLink = _Insert_before;
		// The new node is wired first, with next = _Insert_before and previous = old predecessor,
		// so that its neighbours can then be pointed at it.
		std.ItemListNode** previousLink = (std.ItemListNode**)((byte*)*(std.ItemListNode**)((byte*)builder + 4) + 4);
		*previousLink = previous;
		// Clearing the builder's slot at offset 4 hands ownership of the node to the list, so the
		// builder will not release a node that is now linked.
		node = *(std.ItemListNode**)((byte*)builder + 4);
		*(std.ItemListNode**)((byte*)builder + 4) = null;
		*(std.ItemListNode**)((byte*)_Insert_before + 4) = node;
		*(std.ItemListNode**)previous = node;
		result = node;
		return result;
	}
	/// <summary>
	/// Turns GetLastError into an HRESULT and throws it.
	/// </summary>
	internal static void ThrowLastError() {
		UInt32 error = GetLastError();
		UInt32 hr;
		// Values that are zero or negative as signed integers are passed through unchanged.
		if ((int)error <= 0) {
			hr = error;
		} else {
			// Positive Win32 codes keep their low 16 bits, get facility 7 (0x70000) and the
			// failure bit. For example, error 5 becomes 0x80070005.
			hr = error & 65535 | 458752 | 2147483648;
		}
		ThrowHResult((int)hr);
	}
	/// <summary>
	/// The property object holds five string fields in a row, at offsets 4, 8, 12, 16 and 20. Each
	/// getter returns the field's address rather than a copy, so callers see later setter changes.
	/// </summary>
	internal static unsafe FixedSizeHandle* GetVersion(CXMLExpImpProperties* properties) {
		FixedSizeHandle* version = (FixedSizeHandle*)((byte*)properties + 4);
		return version;
	}
	/// <summary>
	/// Setters assign through AssignString into the embedded field, replacing its contents in
	/// place.
	/// </summary>
	internal static unsafe void SetVersion(CXMLExpImpProperties* properties, FixedSizeHandle* strVersion) {
		AssignString((FixedSizeHandle*)((byte*)properties + 4), strVersion);
	}
	internal static unsafe FixedSizeHandle* GetName(CXMLExpImpProperties* properties) {
		FixedSizeHandle* name = (FixedSizeHandle*)((byte*)properties + 8);
		return name;
	}
	internal static unsafe void SetName(CXMLExpImpProperties* properties, FixedSizeHandle* strName) {
		AssignString((FixedSizeHandle*)((byte*)properties + 8), strName);
	}
	internal static unsafe FixedSizeHandle* GetCreatedBy(CXMLExpImpProperties* properties) {
		FixedSizeHandle* createdBy = (FixedSizeHandle*)((byte*)properties + 12);
		return createdBy;
	}
	internal static unsafe void SetCreatedBy(CXMLExpImpProperties* properties, FixedSizeHandle* strCreatedBy) {
		AssignString((FixedSizeHandle*)((byte*)properties + 12), strCreatedBy);
	}
	internal static unsafe FixedSizeHandle* GetContentType(CXMLExpImpProperties* properties) {
		FixedSizeHandle* contentType = (FixedSizeHandle*)((byte*)properties + 16);
		return contentType;
	}
	internal static unsafe void SetContentType(CXMLExpImpProperties* properties, FixedSizeHandle* strContentType) {
		AssignString((FixedSizeHandle*)((byte*)properties + 16), strContentType);
	}
	internal static unsafe FixedSizeHandle* GetShortDescription(CXMLExpImpProperties* properties) {
		FixedSizeHandle* shortDescription = (FixedSizeHandle*)((byte*)properties + 20);
		return shortDescription;
	}
	internal static unsafe void SetShortDescription(CXMLExpImpProperties* properties, FixedSizeHandle* strShortDescription) {
		AssignString((FixedSizeHandle*)((byte*)properties + 20), strShortDescription);
	}
	/// <summary>
	/// Converts a zero-terminated UTF-16 string to UTF-8 in a block stored in *pXMLValue, which the
	/// caller must release. Returns 0 on success, otherwise the Win32 error code.
	/// </summary>
	internal static unsafe UInt32 ConvertWideToUtf8(XmlEncodingContext* context, char* value, sbyte** pXMLValue) {
		UInt32 length;
		UInt32 error = 0;
		char* end = value;
		while (*end != 0) {
			end = end + 1;
		}
		// The first guess is two bytes per UTF-16 unit plus a terminator; "abc" gives 3 × 2 + 1 =
		// 7 bytes.
		length = (UInt32)((end - value) * 2 + 1);
		UInt32 result;
		sbyte* resizedBuffer;
		sbyte* buffer = (sbyte*)AllocateRawBlock(length);
		*pXMLValue = buffer;
		// Passing -1 as the source length makes WideCharToMultiByte convert through the
		// terminator, so the output is terminated. Code page 65001 is UTF-8.
		length = (UInt32)WideCharToMultiByte(65001, 0, value, -1, *pXMLValue, (int)length, null, null);
		if (length == 0) {
			error = GetLastError();
			// Only the insufficient-buffer error (122) is retried: the guess block is freed, the
			// exact size is queried with a zero-length output, and conversion is repeated into a
			// block of that size.
			if (122 == error) {
				error = 0;
				ReleaseMemory(*pXMLValue);
				*pXMLValue = null;
				length = (UInt32)WideCharToMultiByte(65001, 0, value, -1, *pXMLValue, 0, null, null);
				resizedBuffer = (sbyte*)AllocateRawBlock(length);
				*pXMLValue = resizedBuffer;
				length = (UInt32)WideCharToMultiByte(65001, 0, value, -1, *pXMLValue, (int)length, null, null);
				if (length == 0) {
					error = GetLastError();
				}
			}
		}
		// On an error other than 122 the first block is still left in *pXMLValue for the caller.
		result = error;
		return result;
	}
	internal static unsafe void ClearItemsList(std.FilterItemsList* list) {
		TidyItemsList(list);
	}
	/// <summary>
	/// Mirror of ConvertWideToUtf8: decodes zero-terminated UTF-8 into a UTF-16 block in *value and
	/// returns 0 or the Win32 error code.
	/// </summary>
	internal static unsafe UInt32 ConvertUtf8ToWide(XmlEncodingContext* context, byte* xmlValue, char** value) {
		UInt32 length;
		UInt32 error = 0;
		byte* end = xmlValue;
		while (*(sbyte*)end != 0) {
			end = end + 1;
		}
		// The length includes the terminator and is used as the output size in UTF-16 units. Each
		// UTF-8 byte yields at most one unit, so 5 bytes plus the terminator allow 6 units.
		length = (UInt32)(end - xmlValue + 1);
		UInt32 result;
		UInt32 requiredLength = length;
		UInt32 byteCount;
		// Units are converted to bytes (× 2), saturating at 4294967295 instead of wrapping; 6
		// units become 12 bytes.
		if (requiredLength <= 2147483647) {
			byteCount = requiredLength * 2;
		} else {
			byteCount = 4294967295;
		}
		char* resizedBuffer;
		char* buffer = (char*)AllocateRawBlock(byteCount);
		*value = buffer;
		// The -1 source length makes MultiByteToWideChar include the terminator in its output.
		length = (UInt32)MultiByteToWideChar(65001, 0, (sbyte*)xmlValue, -1, *value, (int)length);
		if (length == 0) {
			error = GetLastError();
			// Same single retry as the UTF-8 encoder: on error 122 the block is freed, the exact
			// unit count is queried, and the conversion is repeated with a byte count computed the
			// same saturating way.
			if (122 == error) {
				error = 0;
				ReleaseMemory(*value);
				*value = null;
				length = (UInt32)MultiByteToWideChar(65001, 0, (sbyte*)xmlValue, -1, *value, 0);
				UInt32 retryLength = length;
				UInt32 retryByteCount;
				if (retryLength <= 2147483647) {
					retryByteCount = retryLength * 2;
				} else {
					retryByteCount = 4294967295;
				}
				resizedBuffer = (char*)AllocateRawBlock(retryByteCount);
				*value = resizedBuffer;
				length = (UInt32)MultiByteToWideChar(65001, 0, (sbyte*)xmlValue, -1, *value, (int)length);
				if (length == 0) {
					error = GetLastError();
				}
			}
		}
		result = error;
		return result;
	}
	/// <summary>
	/// Same as AllocateItemBlock but typed for folder-list nodes: 12-byte nodes, with the count
	/// capped at 4294967295 / 12 and 0 giving null.
	/// </summary>
	internal static unsafe std.FolderListNode* AllocateFolderNodes(std.FolderListAllocator* allocator, uint _Count) {
		UInt32 byteCount;
		void* memory;
		std.FolderListNode* nodes;
		if (_Count > 357913941) {
			ThrowLengthError();
		}
		byteCount = _Count * 12;
		if (byteCount >= 4096) {
			memory = AllocateLargeBlock(byteCount);
		} else {
			if (byteCount != 0) {
				memory = AllocateMemory(byteCount);
			} else {
				memory = null;
			}
		}
		nodes = (std.FolderListNode*)memory;
		return nodes;
	}
	/// <summary>
	/// Same splice as LinkNodeBefore for folder-list nodes: the new node is wired first, the
	/// builder slot is cleared, then the neighbours are relinked.
	/// </summary>
	internal static unsafe std.FolderListNode* LinkFolderNodeBefore(std.FolderListNodeBuilder* builder, std.FolderListNode* _Insert_before) {
		std.FolderListNode* node;
		std.FolderListNode* previous = *(std.FolderListNode**)((byte*)_Insert_before + 4);
		std.FolderListNode* result;
		std.FolderListNode** nextLink = *(std.FolderListNode***)((byte*)builder + 4);
		*nextLink = _Insert_before;
		std.FolderListNode** previousLink = (std.FolderListNode**)((byte*)*(std.FolderListNode**)((byte*)builder + 4) + 4);
		*previousLink = previous;
		node = *(std.FolderListNode**)((byte*)builder + 4);
		*(std.FolderListNode**)((byte*)builder + 4) = null;
		*(std.FolderListNode**)((byte*)_Insert_before + 4) = node;
		*(std.FolderListNode**)previous = node;
		result = node;
		return result;
	}
	internal static unsafe void ReleaseException(CException* exception) {
	}
	/// <summary>
	/// The item's first 32-bit word packs the manual filter type in its low 16 bits and the
	/// negative-type flags in its high 16 bits.
	/// </summary>
	internal static unsafe void SetFilterType(CNegativeFilterItem* item, CNegativeFilterItem.eNegatifeFilterType nft, CNegativeFilterItem.eManualFilterType mnft) {
		CNegativeFilterItem.eManualFilterType manualType;
		// When the manual type is being set, a zero mnft falls back to mftDefault; any other nft
		// keeps the existing low word.
		if (nft == CNegativeFilterItem.eNegatifeFilterType.nftManual) {
			CNegativeFilterItem.eManualFilterType requestedType;
			requestedType = mnft != 0 ? mnft : CNegativeFilterItem.eManualFilterType.mftDefault;
			manualType = requestedType;
		} else {
			manualType = (CNegativeFilterItem.eManualFilterType)(*(int*)item & 65535);
		}
		// nft is ORed into the high word, so it adds a flag without clearing others. For example,
		// a high word of 1 with nft 2 becomes 3.
		mnft = manualType;
		*(int*)item = (int)mnft & 65535 | (((*(int*)item >> 16 & 65535) | (int)nft) & 65535) << 16;
	}
	/// <summary>
	/// Clears nft's bits from the high word of the packed first word. Clearing the manual type also
	/// zeroes the low-word manual subtype.
	/// </summary>
	internal static unsafe void SetNegativeType(CNegativeFilterItem* item, CNegativeFilterItem.eNegatifeFilterType nft) {
		int newLoWord;
		if (nft == CNegativeFilterItem.eNegatifeFilterType.nftManual) {
			newLoWord = 0;
		} else {
			newLoWord = *(int*)item & 65535;
		}
		*(int*)item = newLoWord & 65535 | ((*(int*)item >> 16 & 65535) & ~(int)nft & 65535) << 16;
	}
	/// <summary>
	/// Appends lpszFolder to the item's folder array only when bit 0 of the item's type flags is
	/// set and the folder is not already present. Returns true only when it appended.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool TryAddFolder(CNegativeFilterItem* item, char* lpszFolder) {
		bool added;
		if ((*(int*)item >> 16 & 65535 & 1) != 0) {
			CStringArray* folders = (CStringArray*)((byte*)item + 8);
			// The count is read at item offset 16, which is offset 8 of the folder array starting
			// at item offset 8, so it is the array's own element count.
			int count = *(int*)((byte*)item + 16);
			bool found = false;
			for (int index = 0; index < count && !found; index = index + 1) {
				// Indexes outside the array's current size throw instead of reading past the end.
				if (index < 0 || index >= *(int*)((byte*)folders + 8)) {
					AfxThrowInvalidArgException();
				}
				found = CompareWideString((FixedSizeHandle*)(*(byte**)((byte*)folders + 4) + index * 4), lpszFolder) == 0;
			}
			if (found) {
				added = false;
			} else {
				// Writing at index size appends one element at the end.
				int size = *(int*)((byte*)folders + 8);
				SetStringArrayItem(folders, size, lpszFolder);
				added = true;
			}
		} else {
			added = false;
		}
		return added;
	}
	/// <summary>
	/// Removes the first array entry equal to lpszFolder, under the same bit-0 condition. Returns
	/// true only when an entry was removed, and later duplicates are left in place.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool TryRemoveFolder(CNegativeFilterItem* item, char* lpszFolder) {
		bool removed = false;
		if ((*(int*)item >> 16 & 65535 & 1) != 0) {
			CStringArray* folders = (CStringArray*)((byte*)item + 8);
			int count = *(int*)((byte*)item + 16);
			for (int index = 0; index < count; index = index + 1) {
				if (index < 0 || index >= *(int*)((byte*)folders + 8)) {
					AfxThrowInvalidArgException();
				}
				if (CompareWideString((FixedSizeHandle*)(*(byte**)((byte*)folders + 4) + index * 4), lpszFolder) == 0) {
					RemoveStringArrayItems(folders, index, 1);
					removed = true;
					break;
				}
			}
		}
		return removed;
	}
	/// <summary>
	/// Comparator taking pointers to string-handle slots, as used by a sort callback. The sign of
	/// CompareWideString gives the order.
	/// </summary>
	internal static unsafe int CompareAscending(void* item1, void* item2) {
		int comparison = 0;
		int result;
		FixedSizeHandle* second;
		FixedSizeHandle* first = *(FixedSizeHandle**)item1;
		second = *(FixedSizeHandle**)item2;
		comparison = CompareWideString(first, GetStringBuffer((NameBuffer*)second));
		result = comparison;
		return result;
	}
	internal static unsafe int CompareDescending(void* item1, void* item2) {
		int comparison = 0;
		int result;
		FixedSizeHandle* second;
		FixedSizeHandle* first = *(FixedSizeHandle**)item1;
		second = *(FixedSizeHandle**)item2;
		// Operands are swapped compared with CompareAscending, which reverses the order.
		comparison = CompareWideString(second, GetStringBuffer((NameBuffer*)first));
		result = comparison;
		return result;
	}
	/// <summary>
	/// Posts the update message only when the handle at offset 28 is non-null and IsWindow still
	/// accepts it, so a closed window is skipped. The post is asynchronous.
	/// </summary>
	internal static unsafe void NotifyWindowUpdate(CNegativeFilter* filter) {
		bool hasWindow;
		hasWindow = *(HWND__**)((byte*)filter + 28) != null;
		bool canPost = hasWindow;
		if (canPost) {
			hasWindow = IsWindow(*(HWND__**)((byte*)filter + 28)) != 0;
			canPost = hasWindow;
		}
		if (canPost) {
			PostMessageW(*(HWND__**)((byte*)filter + 28), WindowUpdateMessage, 0u, 0);
		}
	}
	/// <summary>
	/// Builds a bit mask from two fields: bit 1 from offset 4 and bit 2 from offset 8. Both
	/// non-zero gives 3, and only the second gives 2.
	/// </summary>
	internal static unsafe int GetFlags(CNegativeFilter* filter) {
		int flags = 0;
		if (*(int*)((byte*)filter + 4) != 0) {
			flags = flags | 1;
		}
		if (*(int*)((byte*)filter + 8) != 0) {
			flags = flags | 2;
		}
		int result = flags;
		return result;
	}
	/// <summary>
	/// Sort state: offset 4 holds the default direction, offset 8 the current direction as a signed
	/// multiplier, and offset 12 the sorted column.
	/// </summary>
	internal static unsafe void UpdateListSort(ListSortState* state, uint nCol, [MarshalAs(UnmanagedType.U1)] bool bChangeSortOrder) {
		// Clicking the same column flips the direction only when asked, for example 1 becomes -1.
		// A different column takes its index and resets the direction to the default.
		if (*(int*)((byte*)state + 12) == (int)nCol) {
			if (bChangeSortOrder) {
				*(int*)((byte*)state + 8) = *(int*)((byte*)state + 8) * -1;
			}
		} else {
			*(int*)((byte*)state + 12) = (int)nCol;
			*(int*)((byte*)state + 8) = *(int*)((byte*)state + 4);
		}
	}
	/// <summary>
	/// Same toggle rules as UpdateListSort, applied to folder sort state.
	/// </summary>
	internal static unsafe void UpdateFolderSort(FolderSortState* state, uint nCol, [MarshalAs(UnmanagedType.U1)] bool bChangeSortOrder) {
		if (*(int*)((byte*)state + 12) == (int)nCol) {
			if (bChangeSortOrder) {
				*(int*)((byte*)state + 8) = *(int*)((byte*)state + 8) * -1;
			}
		} else {
			*(int*)((byte*)state + 12) = (int)nCol;
			*(int*)((byte*)state + 8) = *(int*)((byte*)state + 4);
		}
	}
	/// <summary>
	/// Same toggle rules as UpdateListSort, applied to item sort state.
	/// </summary>
	internal static unsafe void UpdateItemSort(ItemSortState* state, uint nCol, [MarshalAs(UnmanagedType.U1)] bool bChangeSortOrder) {
		if (*(int*)((byte*)state + 12) == (int)nCol) {
			if (bChangeSortOrder) {
				*(int*)((byte*)state + 8) = *(int*)((byte*)state + 8) * -1;
			}
		} else {
			*(int*)((byte*)state + 12) = (int)nCol;
			*(int*)((byte*)state + 8) = *(int*)((byte*)state + 4);
		}
	}
	/// <summary>
	/// Empties a sentinel-headed tree without freeing its head. Nodes keep left at offset 0, parent
	/// at 4 and right at 8, and a non-zero byte at offset 13 marks the sentinel head.
	/// </summary>
	internal static unsafe void ClearTreeNodes(std.StringTree* tree) {
		std.StringTreeNode* head;
		std.StringTreeNode* node;
		std.StringTreeValue* value = (std.StringTreeValue*)tree;
		head = *(std.StringTreeNode**)value;
		std.StringTree* allocator = tree;
		// The head's parent link (offset 4) holds the root; an empty tree points it back at the
		// head, so the loop runs zero times.
		node = *(std.StringTreeNode**)((byte*)head + 4);
		while (*(sbyte*)((byte*)node + 13) == 0) {
			// Each node's right subtree is freed recursively, then the walk follows the left link.
			// The left link is read before the node is freed.
			DestroyNodes(value, (std.StringTreeAllocator*)allocator, *(std.StringTreeNode**)((byte*)node + 8));
			std.StringTreeNode* erased;
			// Afterwards the head's three links are pointed back at itself and the size at offset
			// 4 is set to 0, which is the same shape CreateHeadNode produces.
			std.StringTreeNode** leftLink = (std.StringTreeNode**)node;
			erased = node;
			node = *leftLink;
			FreeNode((std.StringTreeAllocator*)allocator, erased);
		}
		*(std.StringTreeNode**)((byte*)head + 4) = head;
		*(std.StringTreeNode**)head = head;
		*(std.StringTreeNode**)((byte*)head + 8) = head;
		*(int*)((byte*)value + 4) = 0;
	}
	/// <summary>
	/// Same teardown and head reset as ClearTreeNodes, for the folder tree.
	/// </summary>
	internal static unsafe void ClearFolderTreeNodes(std.FolderTree* tree) {
		std.FolderTreeNode* head;
		std.FolderTreeNode* node;
		std.FolderTreeValue* value = (std.FolderTreeValue*)tree;
		head = *(std.FolderTreeNode**)value;
		std.FolderTree* allocator = tree;
		node = *(std.FolderTreeNode**)((byte*)head + 4);
		while (*(sbyte*)((byte*)node + 13) == 0) {
			DestroyFolderNodes(value, (std.FolderTreeAllocator*)allocator, *(std.FolderTreeNode**)((byte*)node + 8));
			std.FolderTreeNode* erased;
			std.FolderTreeNode** leftLink = (std.FolderTreeNode**)node;
			erased = node;
			node = *leftLink;
			FreeFolderNode((std.FolderTreeAllocator*)allocator, erased);
		}
		*(std.FolderTreeNode**)((byte*)head + 4) = head;
		*(std.FolderTreeNode**)head = head;
		*(std.FolderTreeNode**)((byte*)head + 8) = head;
		*(int*)((byte*)value + 4) = 0;
	}
	/// <summary>
	/// Same teardown and head reset as ClearTreeNodes, for the item tree.
	/// </summary>
	internal static unsafe void ClearItemTreeNodes(std.ItemTree* tree) {
		std.ItemTreeNode* head;
		std.ItemTreeNode* node;
		std.ItemTreeValue* value = (std.ItemTreeValue*)tree;
		head = *(std.ItemTreeNode**)value;
		std.ItemTree* allocator = tree;
		node = *(std.ItemTreeNode**)((byte*)head + 4);
		while (*(sbyte*)((byte*)node + 13) == 0) {
			DestroyItemNodes(value, (std.ItemTreeAllocator*)allocator, *(std.ItemTreeNode**)((byte*)node + 8));
			std.ItemTreeNode* erased;
			std.ItemTreeNode** leftLink = (std.ItemTreeNode**)node;
			erased = node;
			node = *leftLink;
			FreeItemNode((std.ItemTreeAllocator*)allocator, erased);
		}
		*(std.ItemTreeNode**)((byte*)head + 4) = head;
		*(std.ItemTreeNode**)head = head;
		*(std.ItemTreeNode**)((byte*)head + 8) = head;
		*(int*)((byte*)value + 4) = 0;
	}
	internal static unsafe void DisposeNodeMap(std.StringVector* vector) {
		TidyNodeMap(vector);
	}
	internal static unsafe void DisposeFolderMap(std.FolderVector* vector) {
		TidyFolderMap(vector);
	}
	internal static unsafe void DisposeItemMap(std.ItemVector* vector) {
		TidyItemMap(vector);
	}
	internal static unsafe void DestroyStringRange(std.StringVector* vector, FixedSizeHandle** _First, FixedSizeHandle** _Last) {
	}
	internal static unsafe void DestroyFolderRange(std.FolderVector* vector, CNegativeFolderItem** _First, CNegativeFolderItem** _Last) {
	}
	internal static unsafe void DestroyItemRange(std.ItemVector* vector, CNegativeFilterItem** _First, CNegativeFilterItem** _Last) {
	}
	/// <summary>
	/// Frees a subtree by recursing into right children and looping down left children. It stops at
	/// any node whose offset-13 byte marks the sentinel.
	/// </summary>
	internal static unsafe void DestroyNodes(std.StringTreeValue* tree, std.StringTreeAllocator* _Al, std.StringTreeNode* _Rootnode) {
		std.StringTreeNode* node = _Rootnode;
		// Starting at the sentinel frees nothing, which handles empty subtrees.
		while (*(sbyte*)((byte*)node + 13) == 0) {
			DestroyNodes(tree, _Al, *(std.StringTreeNode**)((byte*)node + 8));
			std.StringTreeNode* erased;
			std.StringTreeNode** leftLink = (std.StringTreeNode**)node;
			erased = node;
			node = *leftLink;
			FreeNode(_Al, erased);
		}
	}
	/// <summary>
	/// Folder-tree counterpart of DestroyNodes, with the same right-recursion and left-loop order.
	/// </summary>
	internal static unsafe void DestroyFolderNodes(std.FolderTreeValue* tree, std.FolderTreeAllocator* _Al, std.FolderTreeNode* _Rootnode) {
		std.FolderTreeNode* node = _Rootnode;
		while (*(sbyte*)((byte*)node + 13) == 0) {
			DestroyFolderNodes(tree, _Al, *(std.FolderTreeNode**)((byte*)node + 8));
			std.FolderTreeNode* erased;
			std.FolderTreeNode** leftLink = (std.FolderTreeNode**)node;
			erased = node;
			node = *leftLink;
			FreeFolderNode(_Al, erased);
		}
	}
	/// <summary>
	/// Item-tree counterpart of DestroyNodes, with the same right-recursion and left-loop order.
	/// </summary>
	internal static unsafe void DestroyItemNodes(std.ItemTreeValue* tree, std.ItemTreeAllocator* _Al, std.ItemTreeNode* _Rootnode) {
		std.ItemTreeNode* node = _Rootnode;
		while (*(sbyte*)((byte*)node + 13) == 0) {
			DestroyItemNodes(tree, _Al, *(std.ItemTreeNode**)((byte*)node + 8));
			std.ItemTreeNode* erased;
			std.ItemTreeNode** leftLink = (std.ItemTreeNode**)node;
			erased = node;
			node = *leftLink;
			FreeItemNode(_Al, erased);
		}
	}
	/// <summary>
	/// Strict less-than, defined as the negation of IsGreaterOrEqual.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsLess(std.NarrowString* _Left, sbyte* _Right) {
		int isLess;
		if (!IsGreaterOrEqual(_Left, _Right)) {
			isLess = 1;
		} else {
			isLess = 0;
		}
		bool result = isLess != 0;
		return result;
	}
	/// <summary>
	/// Allocates one 24-byte node and makes it a sentinel: all three links point at itself, and
	/// bytes 12 and 13 are set to 1. The byte at 13 is what the teardown loops stop on.
	/// </summary>
	internal static unsafe std.StringTreeNode* CreateHeadNode(std.StringTreeAllocator* _Al) {
		std.StringTreeNode* head = AllocateNodeArray(_Al, 1);
		std.StringTreeNode* result;
		std.StringTreeNode** leftLink = (std.StringTreeNode**)head;
		*leftLink = head;
		std.StringTreeNode** parentLink = (std.StringTreeNode**)((byte*)head + 4);
		*parentLink = head;
		std.StringTreeNode** rightLink = (std.StringTreeNode**)((byte*)head + 8);
		*rightLink = head;
		*(sbyte*)((byte*)head + 12) = 1;
		*(sbyte*)((byte*)head + 13) = 1;
		result = head;
		return result;
	}
	/// <summary>
	/// Folder-tree sentinel, built exactly like CreateHeadNode.
	/// </summary>
	internal static unsafe std.FolderTreeNode* CreateFolderHeadNode(std.FolderTreeAllocator* _Al) {
		std.FolderTreeNode* head = AllocateFolderNodeArray(_Al, 1);
		std.FolderTreeNode* result;
		std.FolderTreeNode** leftLink = (std.FolderTreeNode**)head;
		*leftLink = head;
		std.FolderTreeNode** parentLink = (std.FolderTreeNode**)((byte*)head + 4);
		*parentLink = head;
		std.FolderTreeNode** rightLink = (std.FolderTreeNode**)((byte*)head + 8);
		*rightLink = head;
		*(sbyte*)((byte*)head + 12) = 1;
		*(sbyte*)((byte*)head + 13) = 1;
		result = head;
		return result;
	}
	/// <summary>
	/// Item-tree sentinel, built exactly like CreateHeadNode.
	/// </summary>
	internal static unsafe std.ItemTreeNode* CreateItemHeadNode(std.ItemTreeAllocator* _Al) {
		std.ItemTreeNode* head = AllocateItemNodeArray(_Al, 1);
		std.ItemTreeNode* result;
		std.ItemTreeNode** leftLink = (std.ItemTreeNode**)head;
		*leftLink = head;
		std.ItemTreeNode** parentLink = (std.ItemTreeNode**)((byte*)head + 4);
		*parentLink = head;
		std.ItemTreeNode** rightLink = (std.ItemTreeNode**)((byte*)head + 8);
		*rightLink = head;
		*(sbyte*)((byte*)head + 12) = 1;
		*(sbyte*)((byte*)head + 13) = 1;
		result = head;
		return result;
	}
	/// <summary>
	/// Tree nodes are 24 bytes. 178956970 is 4294967295 / 24 rounded down, so the byte count cannot
	/// wrap, and a count of 0 returns null.
	/// </summary>
	internal static unsafe std.StringTreeNode* AllocateNodeArray(std.StringTreeAllocator* allocator, uint _Count) {
		UInt32 byteCount;
		void* memory;
		std.StringTreeNode* nodes;
		if (_Count > 178956970) {
			ThrowLengthError();
		}
		byteCount = _Count * 24;
		if (byteCount >= 4096) {
			memory = AllocateLargeBlock(byteCount);
		} else {
			if (byteCount != 0) {
				memory = AllocateMemory(byteCount);
			} else {
				memory = null;
			}
		}
		nodes = (std.StringTreeNode*)memory;
		return nodes;
	}
	/// <summary>
	/// Same 24-byte sizing, cap and small/large split as AllocateNodeArray.
	/// </summary>
	internal static unsafe std.FolderTreeNode* AllocateFolderNodeArray(std.FolderTreeAllocator* allocator, uint _Count) {
		UInt32 byteCount;
		void* memory;
		std.FolderTreeNode* nodes;
		if (_Count > 178956970) {
			ThrowLengthError();
		}
		byteCount = _Count * 24;
		if (byteCount >= 4096) {
			memory = AllocateLargeBlock(byteCount);
		} else {
			if (byteCount != 0) {
				memory = AllocateMemory(byteCount);
			} else {
				memory = null;
			}
		}
		nodes = (std.FolderTreeNode*)memory;
		return nodes;
	}
	/// <summary>
	/// Same 24-byte sizing, cap and small/large split as AllocateNodeArray.
	/// </summary>
	internal static unsafe std.ItemTreeNode* AllocateItemNodeArray(std.ItemTreeAllocator* allocator, uint _Count) {
		UInt32 byteCount;
		void* memory;
		std.ItemTreeNode* nodes;
		if (_Count > 178956970) {
			ThrowLengthError();
		}
		byteCount = _Count * 24;
		if (byteCount >= 4096) {
			memory = AllocateLargeBlock(byteCount);
		} else {
			if (byteCount != 0) {
				memory = AllocateMemory(byteCount);
			} else {
				memory = null;
			}
		}
		nodes = (std.ItemTreeNode*)memory;
		return nodes;
	}
	/// <summary>
	/// Arrays of 4-byte pointers; 1073741823 is 4294967295 / 4 rounded down. A single 1024-element
	/// request is exactly 4096 bytes and takes the large-block path.
	/// </summary>
	internal static unsafe FixedSizeHandle** AllocateStringArray(std.StringVectorAllocator* allocator, uint _Count) {
		UInt32 byteCount;
		void* memory;
		FixedSizeHandle** elements;
		if (_Count > 1073741823) {
			ThrowLengthError();
		}
		byteCount = _Count * 4;
		if (byteCount >= 4096) {
			memory = AllocateLargeBlock(byteCount);
		} else {
			if (byteCount != 0) {
				memory = AllocateMemory(byteCount);
			} else {
				memory = null;
			}
		}
		elements = (FixedSizeHandle**)memory;
		return elements;
	}
	/// <summary>
	/// Same pointer-array sizing as AllocateStringArray.
	/// </summary>
	internal static unsafe CNegativeFolderItem** AllocateFolderArray(std.FolderVectorAllocator* allocator, uint _Count) {
		UInt32 byteCount;
		void* memory;
		CNegativeFolderItem** elements;
		if (_Count > 1073741823) {
			ThrowLengthError();
		}
		byteCount = _Count * 4;
		if (byteCount >= 4096) {
			memory = AllocateLargeBlock(byteCount);
		} else {
			if (byteCount != 0) {
				memory = AllocateMemory(byteCount);
			} else {
				memory = null;
			}
		}
		elements = (CNegativeFolderItem**)memory;
		return elements;
	}
	/// <summary>
	/// Same pointer-array sizing as AllocateStringArray.
	/// </summary>
	internal static unsafe CNegativeFilterItem** AllocateItemArray(std.ItemVectorAllocator* allocator, uint _Count) {
		UInt32 byteCount;
		void* memory;
		CNegativeFilterItem** elements;
		if (_Count > 1073741823) {
			ThrowLengthError();
		}
		byteCount = _Count * 4;
		if (byteCount >= 4096) {
			memory = AllocateLargeBlock(byteCount);
		} else {
			if (byteCount != 0) {
				memory = AllocateMemory(byteCount);
			} else {
				memory = null;
			}
		}
		elements = (CNegativeFilterItem**)memory;
		return elements;
	}
	internal static unsafe void ReleaseNodeHead(std.StringTreeHeadHolder* holder) {
		DestroyNodeHead((std.StringTreeHeadBase*)holder);
	}
	internal static unsafe void ReleaseFolderHead(std.FolderTreeHeadHolder* holder) {
		DestroyFolderHead((std.FolderTreeHeadBase*)holder);
	}
	internal static unsafe void ReleaseItemHead(std.ItemTreeHeadHolder* holder) {
		DestroyItemHead((std.ItemTreeHeadBase*)holder);
	}
	/// <summary>
	/// The sentinel always gives false. For a real node, the result is true when _Keyval does not
	/// compare below the key stored at node offset 16.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsKeyBelowNode(std.StringTree* tree, std.StringTreeNode* _Bound, FixedSizeHandle* _Keyval) {
		bool result = false;
		if (*(sbyte*)((byte*)_Bound + 13) == 0) {
			NameBuffer* boundKey = (NameBuffer*)((byte*)_Bound + 16);
			bool keyIsLess;
			keyIsLess = CompareWideString(_Keyval, GetStringBuffer(boundKey)) < 0;
			if (!keyIsLess) {
				result = true;
			}
		}
		return result;
	}
	/// <summary>
	/// Same test as IsKeyBelowNode for folder-tree nodes.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsFolderKeyBelowNode(std.FolderTree* tree, std.FolderTreeNode* _Bound, FixedSizeHandle* _Keyval) {
		bool result = false;
		if (*(sbyte*)((byte*)_Bound + 13) == 0) {
			NameBuffer* boundKey = (NameBuffer*)((byte*)_Bound + 16);
			bool keyIsLess;
			keyIsLess = CompareWideString(_Keyval, GetStringBuffer(boundKey)) < 0;
			if (!keyIsLess) {
				result = true;
			}
		}
		return result;
	}
	/// <summary>
	/// Same test as IsKeyBelowNode for item-tree nodes.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsItemKeyBelowNode(std.ItemTree* tree, std.ItemTreeNode* _Bound, FixedSizeHandle* _Keyval) {
		bool result = false;
		if (*(sbyte*)((byte*)_Bound + 13) == 0) {
			NameBuffer* boundKey = (NameBuffer*)((byte*)_Bound + 16);
			bool keyIsLess;
			keyIsLess = CompareWideString(_Keyval, GetStringBuffer(boundKey)) < 0;
			if (!keyIsLess) {
				result = true;
			}
		}
		return result;
	}
	/// <summary>
	/// Moves the pointers in [_First, _Last) to _Dest as raw bytes and returns the position just
	/// past the last copied slot.
	/// </summary>
	internal static unsafe FixedSizeHandle** CopyStringRange(FixedSizeHandle** _First, FixedSizeHandle** _Last, FixedSizeHandle** _Dest) {
		UInt32 byteCount;
		sbyte* destination;
		sbyte* source;
		sbyte* sourceEnd;
		source = (sbyte*)_First;
		sourceEnd = (sbyte*)_Last;
		destination = (sbyte*)_Dest;
		byteCount = (UInt32)(sourceEnd - source);
		// memmove allows the source and destination ranges to overlap.
		memmove(destination, source, byteCount);
		// The end position is computed in bytes; three pointers make 12 bytes, so the result is
		// _Dest + 3 slots.
		FixedSizeHandle** result = (FixedSizeHandle**)(destination + (int)byteCount);
		return result;
	}

}
